namespace SOLBELIA
{
    /// <summary>
    /// Исследование АЭП
    /// </summary>
    public class ResearchAEP
    {
        /// <summary>
        /// Модель представления исследования АЭП
        /// </summary>
        public static ResearchAEPViewModel ViewModel = null!;

        /// <summary>
        /// Конструктор
        /// </summary>
        public ResearchAEP()
        { 
            
        }
    }
}
