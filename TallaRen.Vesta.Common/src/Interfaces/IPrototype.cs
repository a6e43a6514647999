namespace TallaRen.Vesta.Common.Interfaces
{
    /// <summary>
    /// единственная функция – создать глубокую копию.
    /// </summary>
    public interface IPrototype<out T>
    {
        /// <summary>
        /// The covariant out T lets a prototype of a derived type be used as a prototype of its
        /// base.
        /// </summary>
        T CreateDeepCopy();
    }
}
