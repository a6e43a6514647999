/*
 * Enumerates report band kinds and size units; aliases share values, so Row and Control equal
 * Detail, and Stretch equals Star.
 */
namespace Zenlavo.DocumentProcessing.Reports;
public enum MxBandType {
	None,
	PageHeader,
	PageFooter,
	ReportHeader,
	ReportFooter,
	DataContainer,
	Header,
	Footer,
	GroupHeader,
	GroupFooter,
	Detail,
	PageOverlay,
	Row = Detail,
	Control = Detail,
}
public enum MxUnitType {
	Auto,
	Star,
	Pixel,
	Point,
	Millimeter,
	Hundredth,
	FractionOfFreeSpace = Star,
	Stretch = Star
}
