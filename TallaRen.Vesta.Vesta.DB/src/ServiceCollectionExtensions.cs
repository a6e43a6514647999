using Microsoft.Extensions.DependencyInjection;

namespace TallaRen.Vesta.Vesta.DB;

public static class ServiceCollectionExtensions
{
    /// <summary>Registers the repository manager; one per scope, like the database context it works on.</summary>
    public static IServiceCollection AddRepositoriesInDb(this IServiceCollection services) =>
        services.AddScoped<IRepositoryManager, RepositoryManager>();
}
