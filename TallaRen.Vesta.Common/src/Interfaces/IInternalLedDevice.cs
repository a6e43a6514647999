namespace TallaRen.Vesta.Common.Interfaces
{
    /// <summary>
    /// Интерфейс, определяющий выполнение действия для элементов,
    /// у которых имеется внутреннее световое устройство
    /// </summary>
    public interface IInternalLedDevice
    {
        /// <summary>
        /// Свойство, определяющее отключение "внутреннего
        /// светого устройства" элемента.
        /// </summary>
        bool InternalLedOff { get; set; }
    }
}
