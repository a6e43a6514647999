namespace TallaRen.Vesta.Common.Interfaces
{
    /// <summary>
    /// Интерфейс, определяющий выполнение метода перед манипуляцией со светодиодными устройствами
    /// </summary>
    public interface ILightChangeElement
    {
        /// <summary>
        /// Добавляет экземпляр к списку элементов с подцветкой.
        /// </summary>
        void AddLightEntity();

        /// <summary>
        /// Удаляет экземпляр к списку элементов с подцветкой.
        /// </summary>
        void RemoveLightEntity();
    }
}
