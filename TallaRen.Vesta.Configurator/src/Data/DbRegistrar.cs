/*
 * Registers the SQLite-backed VestaDb under IVestaDb, reading the connection string from the
 * "ConnectionStrings" configuration key. It also registers a transient DbInitializer and the
 * repositories.
 */
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Context;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace TallaRen.Vesta.Configurator.Data;

public static class DbRegistrar
{
    public static IServiceCollection AddDatabase(this IServiceCollection services,
        IConfiguration configuration) =>
        services.AddDbContext<IVestaDb, VestaDb>(opt => opt.UseSqlite(configuration["ConnectionStrings"],
                o => o.UseQuerySplittingBehavior(QuerySplittingBehavior.SplitQuery)),
                ServiceLifetime.Scoped, ServiceLifetime.Scoped)
            .AddTransient<DbInitializer>()
            .AddRepositoriesInDb();
}
