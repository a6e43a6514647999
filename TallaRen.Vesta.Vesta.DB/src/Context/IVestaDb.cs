/*
 * Gives callers the project database without the concrete EF context. It exposes EF's Database and
 * ChangeTracker facades, one DbSet per stored entity type, and SaveChanges in sync and async form.
 * VestaDb implements it with sets that mirror these one for one; because it extends IDisposable,
 * whoever creates an instance must dispose it.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Infrastructure;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;

namespace TallaRen.Vesta.Vesta.DB.Context;

/// <summary>The project database (one SQLite .svc file).</summary>
public interface IVestaDb : IDisposable
{
    DatabaseFacade Database { get; }
    ChangeTracker ChangeTracker { get; }

    DbSet<Device> Devices { get; }
    DbSet<LogicalElement> LogicalElements { get; }
    DbSet<Group> Groups { get; }
    DbSet<Ray> Rays { get; }
    DbSet<Tactic> Tactics { get; }
    DbSet<TacticElement> TacticElements { get; }
    DbSet<Script> Scripts { get; }
    DbSet<ScriptElement> ScriptElements { get; }
    DbSet<KeyboardElement> KeyboardElements { get; }
    DbSet<AccessKey> AccessKeys { get; }
    DbSet<Description> Descriptions { get; }
    DbSet<GeneralSetting> GeneralSettings { get; }
    DbSet<ModbusRegister> ModbusRegisters { get; }
    DbSet<PooClient> PooClients { get; }

    int SaveChanges();
    Task<int> SaveChangesAsync(CancellationToken cancellationToken = default);
}
