/*
 * A settable integer Id; IRepository requires its element type to implement this.
 */
namespace TallaRen.Vesta.Common.Interfaces
{
    public interface IEntity
    {
        int Id { get; set; }
    }
}
