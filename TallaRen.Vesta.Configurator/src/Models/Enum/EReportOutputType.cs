/*
 * Output file format for generated reports, passed to ICreateReportService methods.
 */
namespace TallaRen.Vesta.Configurator.Models.Enum;

public enum EReportOutputType {Pdf, Xlsx}
