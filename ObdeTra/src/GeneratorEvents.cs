/*
 * Event arguments raised by the generator manager: one carries a single generator view-model, the
 * other the previous and new selection.
 */
using System;

namespace ObdeTra
{
    public class GeneratorEventArgs : EventArgs
    {
        public GeneratorBaseViewModel Device { get; }
        public GeneratorEventArgs(GeneratorBaseViewModel device)
        {
            Device = device;
        }
    }
    public class GeneratorSelectedEventArgs : EventArgs
    {
        public GeneratorBaseViewModel OldDevice { get; }
        public GeneratorBaseViewModel NewDevice { get; }
        /// <summary>
        /// Either argument can be null, because the selection starts empty and is cleared when its
        /// device disconnects.
        /// </summary>
        public GeneratorSelectedEventArgs(GeneratorBaseViewModel oldDevice,
            GeneratorBaseViewModel newDevice)
        {
            OldDevice = oldDevice;
            NewDevice = newDevice;
        }
    }
}
