using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using System.Collections.Generic;

namespace TallaRen.Vesta.Configurator.Services.Interfaces;

/// <summary>
/// Rules and actions for dragging elements between alarm zones.
/// </summary>
public interface IZoneDragAndDropService
{
    /// <summary>
    /// Метод отпускания
    /// </summary>
    /// <param name="dragElements"> Элементы, которые перетаскивают </param>
    /// <param name="element"> Элемент, куда перетаскивают </param>
    public void OnDropElements(List<Entity> dragElements, LogicalElement element);

    /// <summary>
    /// Метод проверки можно ли переместить элемента в другой элемент
    /// </summary>
    /// <param name="entity"></param> Элемент, который надо переместить
    /// <param name="logicalElement"></param> Цель, куда надо переместить
    /// <returns></returns> Результат - возможно или нет переместить
    public bool IsElementDrop(Entity entity, LogicalElement logicalElement);

    public void UpdateDragInfo(Models.DragInfos dragInfo, object target);
}
