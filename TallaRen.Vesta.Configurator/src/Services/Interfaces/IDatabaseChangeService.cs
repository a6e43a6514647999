/*
 * Handles the project database: RestartProj from a path, SaveInNewDb from an IVestaDb, and
 * ReturnChanges on tracked EntityEntry objects.
 */
using System.Collections.Generic;
using TallaRen.Vesta.Common.UI.Settings;
using TallaRen.Vesta.Vesta.DB.Context;
using Microsoft.EntityFrameworkCore.ChangeTracking;

namespace TallaRen.Vesta.Configurator.Services.Interfaces;

public interface IDatabaseChangeService
{
    public void RestartProj(string path);

    public void SaveInNewDb(string newPath, IVestaDb db, Database oldDatabase);

    public void ReturnChanges(List<EntityEntry> entities);
}
