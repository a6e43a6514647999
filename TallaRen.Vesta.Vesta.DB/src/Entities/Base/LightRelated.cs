using TallaRen.Vesta.Common.Interfaces;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;

// "Высветить" (highlight related, ILightEntity): the pages light the selected element and the elements tied to
// it (Entity.IsLight, listed by Entity.GetLightElements), and put the same ones out again.

namespace TallaRen.Vesta.Vesta.DB.Entities.Base
{
    public abstract partial class Entity
    {
        /// <summary>Lights (or puts out) this element and the related ones.</summary>
        protected void Light(bool value, IEnumerable<Entity?> related)
        {
            IsLight = value;
            foreach (var item in related.OfType<Entity>().ToList())
                item.IsLight = value;
        }
    }
}

namespace TallaRen.Vesta.Vesta.DB.Entities.Devices
{
    /// <summary>A device lights where it is placed: its rows in the zones, rays, entries and exits, and those zones.</summary>
    public partial class Device : ILightEntity
    {
        public void LightRelatedElement() => Light(true, LightRelated());
        public void UnsubscribeLightElement() => Light(false, LightRelated());

        private IEnumerable<Entity?> LightRelated() =>
            LogicalElements.SelectMany(item => new Entity?[] { item, item.GetZone() });
    }
}

namespace TallaRen.Vesta.Vesta.DB.Entities
{
    /// <summary>
    /// A zone or ray lights the devices placed in it and the tactics holding it; a device's row lights its device
    /// and its zone.
    /// </summary>
    public partial class LogicalElement : ILightEntity
    {
        public void LightRelatedElement() => Light(true, LightRelated());
        public void UnsubscribeLightElement() => Light(false, LightRelated());

        /// <summary>The zone or ray row this element stands under (the nearest one above it).</summary>
        internal LogicalElement? GetZone()
        {
            for (var item = Parent; item != null; item = item.Parent)
                if (item.IsZone)
                    return item.Group?.LogicalElement ?? item.Ray?.LogicalElement ?? item;
            return null;
        }

        private IEnumerable<Entity?> LightRelated() =>
            Flatten(this).Select(item => (Entity?)item.Device)
                .Concat(TacticElements.Select(item => item.Tactic))
                .Append(GetZone());

        private static IEnumerable<LogicalElement> Flatten(LogicalElement element) =>
            element.Children.SelectMany(Flatten).Prepend(element);
    }

    /// <summary>A tactic lights the zones, rays and devices it holds.</summary>
    public partial class Tactic : ILightEntity
    {
        public void LightRelatedElement() => Light(true, LightRelated());
        public void UnsubscribeLightElement() => Light(false, LightRelated());

        private IEnumerable<Entity?> LightRelated() => TacticElements.Select(item => item.LogicalElement);
    }

    /// <summary>An access key lights the devices, zones, keyboards, keys and panels it is given to.</summary>
    public partial class AccessKey : ILightEntity
    {
        public void LightRelatedElement() => Light(true, LightRelated());
        public void UnsubscribeLightElement() => Light(false, LightRelated());

        private IEnumerable<Entity?> LightRelated() =>
            DeviceLogicalElements.Concat<Entity>(ZoneLogicalElements).Concat(Keyboards).Concat(Keys).Concat(Panels);
    }

    /// <summary>A key lights the devices, zones and access keys it works on.</summary>
    public partial class Key : ILightEntity
    {
        public void LightRelatedElement() => Light(true, LightRelated());
        public void UnsubscribeLightElement() => Light(false, LightRelated());

        private IEnumerable<Entity?> LightRelated() => DeviceLogicalElements.Concat<Entity>(ZoneLogicalElements).Concat(AccessKeys);
    }

    /// <summary>A LED lights the devices and zones it shows.</summary>
    public partial class Led : ILightEntity
    {
        public void LightRelatedElement() => Light(true, LightRelated());
        public void UnsubscribeLightElement() => Light(false, LightRelated());

        private IEnumerable<Entity?> LightRelated() => DeviceLogicalElements.Concat(ZoneLogicalElements);
    }

    /// <summary>A public LED lights the devices it shows.</summary>
    public partial class PublicLed : ILightEntity
    {
        public void LightRelatedElement() => Light(true, LightRelated());
        public void UnsubscribeLightElement() => Light(false, LightRelated());

        private IEnumerable<Entity?> LightRelated() => Devices;
    }
}
