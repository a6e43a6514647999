namespace TallaRen.Vesta.Common.Interfaces
{
    /// <summary>
    /// Интерфейс, который определяет поведение в меню "Высветить"
    /// </summary>
    public interface ILightEntity
    {
        /// <summary>
        /// Presumably paired with UnsubscribeLightElement, so every highlight should be undone by
        /// that call.
        /// </summary>
        void LightRelatedElement();
        void UnsubscribeLightElement();
    }
}
