/*
 * Switches the application to another database file by rewriting the connection string in
 * appsettings.json beside the executable, starting a new instance of the current executable and
 * closing the main window. SaveInNewDb first saves pending changes and copies the database with
 * its -wal and -shm files. ReturnChanges reverts tracked Entity Framework entries in place.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using TallaRen.Vesta.Common.UI.Settings;
using TallaRen.Vesta.Configurator.Services.Interfaces;
using TallaRen.Vesta.Vesta.DB.Context;
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Newtonsoft.Json;

namespace TallaRen.Vesta.Configurator.Services;

/// <inheritdoc />
public sealed class DatabaseChangeService : IDatabaseChangeService
{
    /// <inheritdoc />
    public void RestartProj(string path)
    {
        var jsonPath = Path.Combine(AppContext.BaseDirectory, "appsettings.json");
        var json = File.ReadAllText(jsonPath);
        var settings = JsonConvert.DeserializeObject<Option>(json);

        // The whole settings file is rewritten, but only the connection string changes; for
        // example, /data/a.db becomes "Data Source=/data/a.db".
        settings.Database.ConnectionStrings = $"Data Source={path}";

        var output = JsonConvert.SerializeObject(settings);
        File.WriteAllText(jsonPath, output);
        var filePath = Process.GetCurrentProcess().MainModule?.FileName;

        // WaitAll blocks only until Process.Start returns, not until the new instance exits. The
        // path is quoted so that spaces stay inside one argument.
        Task.WaitAll([
            Task.Factory.StartNew(() => Process.Start(filePath, $"\"{path}\""))!
        ]);

        (Application.Current!.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime)?.MainWindow
            ?.Close();
    }

    /// <inheritdoc />
    public void SaveInNewDb(string newPath, IVestaDb db, Database oldDatabase)
    {
        var jsonPath = Path.Combine(AppContext.BaseDirectory, "appsettings.json");
        var settings = JsonConvert.DeserializeObject<Option>(File.ReadAllText(jsonPath));
        var oldPath = Option.GetConnectionStrings(oldDatabase);

        settings.Database.ConnectionStrings = $"Data Source={newPath}";
        var output = JsonConvert.SerializeObject(settings);

        // The copy runs only when the old path is non-empty and differs from newPath by ordinal
        // comparison, so paths that differ only in letter case count as different.
        if (!string.IsNullOrEmpty(oldPath) && !string.Equals(oldPath, newPath, StringComparison.Ordinal))
        {
            // The unsaved old file is copied to temp.db, overwriting any earlier copy, before
            // SaveChanges writes into the old file.
            File.Copy(oldPath, Path.Combine(AppContext.BaseDirectory, "temp.db"), true);
            db.SaveChanges();
            File.Copy(oldPath, newPath, true);
            // The SQLite write-ahead -wal and -shm files are copied along with the database; both
            // must exist, because File.Copy throws otherwise.
            File.Copy($"{oldPath}-wal", $"{newPath}-wal", true);
            File.Copy($"{oldPath}-shm", $"{newPath}-shm", true);
        }
        else
        {
            db.SaveChanges();
        }

        (Application.Current!.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime)?.MainWindow
            ?.Close();

        File.WriteAllText(jsonPath, output);

        // The connection is closed and the context disposed before the new instance starts, which
        // receives the new path followed by the old one.
        db.Database.CloseConnection();
        db.Dispose();

        var filePath = Process.GetCurrentProcess().MainModule?.FileName;

        Task.WaitAll([
            Task.Factory.StartNew(() =>
            {
                Process.Start(filePath, $"\"{newPath}\" \"{oldPath}\"");
            })
        ]);
    }

    /// <inheritdoc />
    public void ReturnChanges(List<EntityEntry> entities)
    {
        foreach (var entity in entities)
        {
            switch (entity.State)
            {
                case EntityState.Deleted:
                    // В случае когда сущность удалена (в userChanges) добавляем её обратно
                    entity.State = EntityState.Unchanged;
                    break;
                case EntityState.Modified:
                    // В случае когда сущность редактирована возвращаем её значения
                    entity.Reload();
                    break;
                case EntityState.Added:
                    // В случае добавления новой сущности удаляем её
                    entity.State = EntityState.Detached;
                    break;
                case EntityState.Unchanged:
                    break;
                case EntityState.Detached:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
