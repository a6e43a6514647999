using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;

namespace TallaRen.Vesta.Vesta.DB.Context;

/// <summary>Used by the dotnet-ef tools only (generating migrations).</summary>
public class VestaDbDesignFactory : IDesignTimeDbContextFactory<VestaDb>
{
    public VestaDb CreateDbContext(string[] args) =>
        new(new DbContextOptionsBuilder<VestaDb>().UseSqlite("Data Source=design.svc").Options);
}
