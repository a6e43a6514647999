using System;
using TallaRen.Vesta.Common.Interfaces;
using Zenlavo.AvaloniaUI.Controls.TreeList;
namespace TallaRen.Vesta.Configurator.Services;

/// <summary>
///     Хранит попытки комплексной сортировки между устройствами и их настройками.
/// </summary>
internal static class CustomSortDeviceGrid
{
    /// <summary>
    ///     Сортирует устройства по адресам а настройки по порядку отображения.
    /// </summary>
    /// <param name="e">Данные о сравниваемых строках.</param>
    public static void CustomSort(TreeListCustomColumnSortEventArgs e)
    {
        var columnName = e.Column.FieldName;
        if (columnName == nameof(IAddress.AddressString) || columnName == "Address")
        {
            if (e.Node1.Content is not IAddress block1 ||
                e.Node2.Content is not IAddress block2)
            {
                return;
            }

            e.Result = IntCompare(block1.AddressPriority ?? default, block2.AddressPriority ?? default);
            return;
        }

        var firstPriority = (e.Node1.Content as ISortPriority)?.Priority ?? 0;
        var secondPriority = (e.Node2.Content as ISortPriority)?.Priority ?? 0;

        var firstValue = e.Value1?.ToString() ?? string.Empty;
        var secondValue = e.Value2?.ToString() ?? string.Empty;

        e.Result = firstPriority == secondPriority
            ? StringCompare(firstValue, secondValue)
            : IntCompare(firstPriority, secondPriority);
    }

    /// <summary>
    ///     Сравнивает два числа.
    /// </summary>
    /// <param name="firstValue">Первое число.</param>
    /// <param name="secondValue">Второе число.</param>
    /// <returns>Результат сравнения, возможные значения (1, 0, -1)</returns>
    public static int IntCompare(int firstValue, int secondValue)
    {
        return firstValue != secondValue ? firstValue > secondValue ? 1 : -1 : 0;
    }

    /// <summary>
    ///     Сравнивает два сроки.
    /// </summary>
    /// <param name="first">Первая строка.</param>
    /// <param name="second">Вторая строка.</param>
    /// <returns>Результат сравнения, возможные значения (1, 0, -1)</returns>
    private static int StringCompare(string first, string second)
    {
        var comparisonResult = String.Compare(first, second, StringComparison.Ordinal);
        return comparisonResult != 0 ? comparisonResult > 0 ? 1 : -1 : 0;
    }
}
