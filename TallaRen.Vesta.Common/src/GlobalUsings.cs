// Namespaces the Autogenerate files use without importing them, and the ResKeys name that
// Enums/EDeviceType.cs uses in nameof(ResKeys.X) for the ResManager keys.
global using TallaRen.Vesta.Common.Enums;
global using TallaRen.Vesta.Common.Interfaces;
global using ResKeys = TallaRen.Vesta.Common.ResManager;
