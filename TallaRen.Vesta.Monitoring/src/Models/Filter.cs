/*
 * Holds visible node addresses, plus parent–address pairs for loaded nodes.
 */
using System.Collections.Generic;

namespace TallaRen.Vesta.Monitoring.Models
{
    internal sealed class Filter
    {
        public List<string> VisibleNodes { get; set; } = new();
        public List<(string parent, string address)> VisibleNodesForLoaded { get; set; } = new();
    }
}
