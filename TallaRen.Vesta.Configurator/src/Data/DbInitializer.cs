/*
 * Seeds and removes the Vesta configuration database through the injected IVestaDb context.
 * InitializeAsync first applies EF Core migrations, then fills each of three areas only if it is
 * empty. Descriptions and general settings are read from JSON held in embedded resources, and the
 * general groups are built in code. Each seeding step gives new entities fresh ElementGuid values
 * and ends with its own SaveChangesAsync. DeleteAsync drops the whole database.
 */
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Configurator.Properties;
using TallaRen.Vesta.Vesta.DB.Context;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace TallaRen.Vesta.Configurator.Data;

public sealed class DbInitializer(IVestaDb db, ILogger<DbInitializer> logger)
{
    private readonly  IVestaDb _db = db;
    private readonly ILogger<DbInitializer> _logger = logger;

    /// <summary>
    /// Инициализация базы данных
    /// </summary>
    public async Task InitializeAsync()
    {
        // Migrations run before the AnyAsync checks, because those queries need the tables to
        // exist.
        await _db.Database.MigrateAsync();

        // Seeding depends only on whether the table is empty, so running it again on a populated
        // database leaves the existing rows as they are.
        if (await _db.Descriptions.AnyAsync() == false)
        {
            await InitializeDescriptionsAsync();
        }

        if (await _db.GeneralSettings.AnyAsync() == false)
        {
            await InitializeGeneralSettingAsync();
        }

        // Only groups flagged IsGeneralGroup count here, so ordinary zones do not block this step.
        // If even one general group exists, none of the four is added.
        if (await _db.Groups.AnyAsync(item => item.IsGeneralGroup == true) == false)
        {
            await InitGeneralZone();
        }
    }


    /// <summary>
    /// Удаление БД
    /// </summary>
    public async Task DeleteAsync()
    {
        // After this call, InitializeAsync recreates the database through MigrateAsync and seeds
        // it again.
        await _db.Database.EnsureDeletedAsync();
    }

    #region Добавление данных в БД (первая инициализация)

    /// <summary>
    /// Инициализация базового справочника описаний шлейфов и UDP устройств
    /// </summary>
    private async Task InitializeDescriptionsAsync() 
    {
        // The resource bytes are decoded with Encoding.Default before they are deserialized. A
        // null result skips seeding and the save.
        var items = JsonConvert.DeserializeObject<List<Description>>(Encoding.Default.GetString(Resource.DefaultDescriptions));

        if (items is not null) 
        {
            items.ForEach(async item => 
            {
                try
                {

                    item.ElementGuid = Guid.NewGuid();
                    // Nested child descriptions get their own GUIDs, not the parent's.
                    item.Children.ForEach(item =>
                    {
                        item.ElementGuid = Guid.NewGuid();
                    });

                    _ = await _db.Descriptions.AddAsync(item);
                }
                catch (Exception ex) 
                {
                    _logger.LogError(ex.Message, ex);
                }
            });

            await _db.SaveChangesAsync();
        }
    }

    /// <summary>
    /// Инициализация базового справочника общих параметров
    /// </summary>
    private async Task InitializeGeneralSettingAsync() 
    {
        var items = JsonConvert.DeserializeObject<List<GeneralSetting>>(Encoding.Default.GetString(Resource.GeneralSettings));

        if (items is not null) 
        {
            items.ForEach(async item =>
            {
                try
                {
                    item.ElementGuid = Guid.NewGuid();
                    _ = await _db.GeneralSettings.AddAsync(item);

                }
                catch (Exception ex)
                {
                    _logger.LogError(ex.Message, ex);
                }
            });

            await _db.GeneralSettings.AddRangeAsync(items);
            await _db.SaveChangesAsync();
        }
    }

    /// <summary>
    /// Инициализация служебной зоны для оборудования без привязки к зонам объекта
    /// </summary>
    private async Task InitGeneralZone() 
    {
        // The four groups are only tracked here, and the single save after them writes them all
        // together.
        await AddGeneralGroup(ResManager.GeneralGroupStart, EGeneralGroupType.StartDevices);
        await AddGeneralGroup(ResManager.GeneralGroupStartOrFire, EGeneralGroupType.StartOrFireDevices);
        await AddGeneralGroup(ResManager.GeneralGroupFire, EGeneralGroupType.Fire);
        await AddGeneralGroup(ResManager.GeneralGroupFailure, EGeneralGroupType.Failure);

        await _db.SaveChangesAsync();
    }

    /// <summary>
    /// Добавляет общую зону
    /// </summary>
    private async Task AddGeneralGroup(string name, EGeneralGroupType type)
    {
        // IsGeneralGroup is the flag InitializeAsync checks to decide whether this seeding has
        // already been done.
        var group = new Group { Name = name, IsGeneralGroup = true, GeneralGroupType = type, ElementGuid = Guid.NewGuid() };

        var result = await _db.Groups.AddAsync(group);

        // Each general group gets a root logical element with the same name, and the device
        // elements below hang from it through Parent.
        var groupLogic = new LogicalElement { Group = group, Name = group.Name, ElementGuid = Guid.NewGuid() };

        await _db.LogicalElements.AddAsync(groupLogic);

        // Only the Failure group gets an Input child, while every group gets an Output child.
        // Failure therefore ends up with two children and the others with one.
        if (type == EGeneralGroupType.Failure)
        {
            await _db.LogicalElements.AddAsync(new LogicalElement { Name = ResManager.EntryDevices, GroupDevice = EGroupDevice.Input, Parent = groupLogic, ElementGuid = Guid.NewGuid() });
        }

        await _db.LogicalElements.AddAsync(new LogicalElement { Name = ResManager.ExitDevices, GroupDevice = EGroupDevice.Output, Parent = groupLogic, ElementGuid = Guid.NewGuid() });

    }
    #endregion
}
