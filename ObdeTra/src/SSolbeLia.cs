/*
 * Switch view for SolbeLia that uses the base A1–A4 routes unchanged.
 */
namespace ObdeTra
{
    public class SSolbeLia : SwitchBase
    {
        public SSolbeLia(SolbeLia device) : base(device)
        {
            Name = "ПАРНАС-НЧ (коммутатор)";
        }
    }
}
