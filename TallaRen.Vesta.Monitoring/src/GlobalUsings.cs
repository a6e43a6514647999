// The element and command icons of Common.UI: the files name them Icons.Command, Icons.Element and
// Icons.Application.
global using Icons = TallaRen.Vesta.Common.UI.Icons;
