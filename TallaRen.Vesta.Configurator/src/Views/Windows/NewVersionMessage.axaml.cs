/*
 * Shows a dialog that fills a fixed Russian-language notice about a newer program version and
 * current firmware versions from four strings, then closes with Yes, No or Cancel depending on the
 * button clicked.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Zenlavo.AvaloniaUI.Controls;
using Zenlavo.AvaloniaUI.Controls.Common;

namespace TallaRen.Vesta.Configurator.Views.Windows
{
	internal sealed partial class NewVersionMessage : MxWindow
	{
		/// <summary>
		/// Placeholders map to tuple items by index: {0} is Item1, {1} is Item2 on four
		/// display-unit lines, {2} is Item3, and {3} is Item4 on two central-unit lines; so an
		/// Item2 of "2.1" appears four times.
		/// </summary>
		private const string NewVersionText =
			"   Доступна новая версия программного обеспечения (ПО). Рекомендуется установить эту версию ПО прямо сейчас. Это займет всего несколько минут.\n" +
			"   ПО версии {0} работает на 64-х битных версиях ОС не ниже Windows 10 с установленными последними обновлениями.\n\n" +
			"   Дополнительно информируем, что на текущий момент актуальные версии прошивок (ПО):\n" +
			"     Центральные блоки исполнений:\n" +
			"     - FP-01: ver.{3};\n" +
			"     - FP-01-DIN: ver.{3}.\n" +
			"     Блоки индикации исполнений:\n" +
			"     - D-64: ver.{1};\n" +
			"     - DC-3232: ver.{1};\n" +
			"     - DC-F: ver.{1};\n" +
			"     - DC-WF: ver.{1}.\n" +
			"     Модуль IC: ver.{2}.\n\n" +
			"   Перед обращением в техническую поддержку убедитесь, что у Вас установлены АКТУАЛЬНЫЕ ВЕРСИИ ПО.";

		public NewVersionMessage((string, string, string, string) firmwaresVersion)
		{
			// Runs first so that LabelInfo exists before its text is set.
			InitializeComponent();
			LabelInfo.Text = string.Format(NewVersionText, firmwaresVersion.Item1, firmwaresVersion.Item2, firmwaresVersion.Item3, firmwaresVersion.Item4);
		}
		
		/// <summary>
		/// Each handler closes the window with its own result, so the caller can tell the three
		/// buttons apart.
		/// </summary>
		private void NoClick(object sender, RoutedEventArgs e) => Close(MessageBoxResult.No);
		private void CancelClick(object sender, RoutedEventArgs e) => Close(MessageBoxResult.Cancel);
		private void YesClick(object sender, RoutedEventArgs e) => Close(MessageBoxResult.Yes);
	}
}
