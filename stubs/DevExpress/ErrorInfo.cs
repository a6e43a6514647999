// Stand-in for DevExpress.XtraEditors.DXErrorProvider.ErrorInfo (DevExpress is not served here):
// the error text and level a row fills in for one property (ErrorElement.GetPropertyError).
namespace DevExpress.XtraEditors.DXErrorProvider;

public class ErrorInfo
{
    public string ErrorText { get; set; } = string.Empty;

    public ErrorType ErrorType { get; set; } = ErrorType.None;
}
