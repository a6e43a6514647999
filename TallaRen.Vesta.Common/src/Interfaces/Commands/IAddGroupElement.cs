using System.Threading.Tasks;

namespace TallaRen.Vesta.Common.Interfaces.Commands
{
    /// <summary>
    /// Интерфейс для добавления элемента через контекстное меню в группы
    /// (VRC6, AVRC, Прибор контроля, Точка доступа, открытый коллектор(3 и 4), светодиодный оповещатель)
    /// </summary>
    public interface IAddGroupElement
    {
        /// <summary>
        /// Description is the label for the group element offered in the context menu.
        /// </summary>
        Task OnShowAddGroupElementCommandExecuted();
        bool CanAddGroupElementCommandExecute();
        string Description { get; }
    }
}
