using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace TallaRen.Vesta.Common.Interfaces
{
    /// <summary>
    /// T needs a public parameterless constructor and an Id, yet Get and Remove take a Guid rather
    /// than the int Id. Add and AddRange return the stored items, so use those return values rather
    /// than the arguments. Save and SaveAsync apply the pending changes, so changes made through
    /// Add, Update or Remove should be followed by a save call.
    /// </summary>
    public interface IRepository<T> where T : class, IEntity, new()
    {
        /// <summary>
        /// Возвращает элементы
        /// </summary>
        IQueryable<T> Items { get; }

        /// <summary>
        /// Получает элемент по GUID
        /// </summary>
        /// <param name="guid">GUID</param>
        T Get(System.Guid guid);

        /// <summary>
        /// Получает элемент по GUID
        /// </summary>
        /// <param name="guid">GUID</param>
        /// <param name="cancel">Отмена операции</param>
        Task<T> GetAsync(System.Guid guid, CancellationToken cancel = default);

        /// <summary>
        /// Добавляет элемент в БД
        /// </summary>
        /// <param name="item">Добавляемый элемент</param>
        /// <returns>Добавленный элемент</returns>
        T Add(T item);

        /// <summary>
        /// Добавляет элементы в БД
        /// </summary>
        /// <param name="items">Добавляемые элементы</param>
        /// <returns>Добавленные элементы</returns>
        List<T> AddRange(List<T> items);

        /// <summary>
        /// Обновляет элемент в БД
        /// </summary>
        /// <param name="item">Обновляемый элемент</param>
        void Update(T item);

        /// <summary>
        /// Удаляет элемент из БД
        /// </summary>
        /// <param name="guid">GUID удаляемого элемента</param>
        void Remove(System.Guid guid);

        /// <summary>
        /// Применяет последние изменения в БД
        /// </summary>
        void Save();

        /// <summary>
        /// Применяет последние изменения в БД
        /// </summary>
        /// <param name="cancel">Отмена операции</param>
        Task SaveAsync(CancellationToken cancel = default);
    }
}
