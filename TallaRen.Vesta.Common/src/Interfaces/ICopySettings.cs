namespace TallaRen.Vesta.Common.Interfaces
{
    /// <summary>
    /// Интерфейс, определяющий копирование элемента.
    /// </summary>
    public interface ICopySettings<in T>
    {
        /// <summary>
        /// Метод, определяющий логику копирования объекта.
        /// </summary>
        public void CopySetting(T element);
    }
}
