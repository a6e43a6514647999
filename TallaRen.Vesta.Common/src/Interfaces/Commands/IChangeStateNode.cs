namespace TallaRen.Vesta.Common.Interfaces.Commands
{
    /// <summary>
    /// Интерфейс, определяющий поведение для свернуть/развернуть все узлы.
    /// </summary>
    public interface IChangeStateNode
    {
        /// <summary>
        /// Метод, определяющий логику выполнения: "Развернуть все"
        /// </summary>
        void OnExpandAllNodes();

        /// <summary>
        /// Метод, определяющий логику выполнения: "Свернуть все"
        /// </summary>
        void OnCollapseAllNodes();
    }
}
