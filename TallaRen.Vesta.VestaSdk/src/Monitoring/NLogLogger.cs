using NLog;

namespace TallaRen.Vesta.Monitoring.Service;

/// <summary>
/// The SDK's logging sink written to an NLog logger (Monitoring and Configurator pass App.Logger).
/// </summary>
public sealed class NLogLogger : VestaSdk.ILogger
{
    private readonly Logger logger;

    public NLogLogger(Logger logger)
    {
        this.logger = logger;
    }

    public void Info(string message) => logger.Info(message);

    public void Warn(string message) => logger.Warn(message);

    public void Error(string message) => logger.Error(message);

    public void Exception(Exception exception) => logger.Error(exception, exception.Message);

    public void Debug(string message) => logger.Debug(message);
}
