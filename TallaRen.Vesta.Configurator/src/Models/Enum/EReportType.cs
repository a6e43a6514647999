/*
 * Selects which zone report MakeReportZones in ICreateReportService produces.
 */
namespace TallaRen.Vesta.Configurator.Models.Enum;

public enum EReportType {FireZonesReport, ProtectedZonesReport, ICReport}
