/*
 * Switch view for PelvizaHF that keeps the base A1–A4 routes.
 */
namespace ObdeTra
{
    public class SPelvizaHF : SwitchBase
    {
        public SPelvizaHF(PelvizaHF device) : base(device)
        {
            Name = "ПАРНАС-ВЧ (коммутатор)";
        }
    }
}
