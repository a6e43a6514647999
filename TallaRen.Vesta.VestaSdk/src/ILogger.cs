/*
 * Logging sink with five levels; ZoneHelper logs each parsed zone event through Info.
 */
namespace TallaRen.Vesta.VestaSdk;

public interface ILogger
{
    void Info(string message);
    void Warn(string message);
    void Error(string message);
    void Exception(Exception exception);
    void Debug(string message);
}
