/*
 * Holds the nullable slots of the keyboard view model as fields that the MVVM toolkit's source
 * generator turns into change-notifying properties: a test key, thirty-two numbered keys and two
 * LEDs. Each field is declared with a non-nullable type but marked so the nullable analyzer
 * accepts null being stored in it and warns when it is read without a check. Any of these slots
 * may therefore legitimately be empty.
 */
using TallaRen.Vesta.Configurator.Common;
using TallaRen.Vesta.Monitoring.Common.Model.Entities;
using TallaRen.Vesta.Vesta.DB.Entities;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Options;
using TallaRen.Vesta.Configurator.Extensions;
using TallaRen.Vesta.Configurator.Services;
using TallaRen.Vesta.Configurator.Storage;
using TallaRen.Vesta.Configurator.Storage.AutoConfigure;
using TallaRen.Vesta.Common.Extensions;
using TallaRen.Vesta.Common.Model;
using TallaRen.Vesta.Configurator.Common.Model.Clients;
using TallaRen.Vesta.Vesta.DB;
using Key = TallaRen.Vesta.Vesta.DB.Entities.Key;
using TallaRen.Vesta.Common;

namespace TallaRen.Vesta.Configurator.ViewModels.Base;

public sealed partial class KeyboardViewModel : ElementNavBarViewModel
{
    /// <summary>
    /// Test key slot; the generator emits a KeyTest property whose setter compares old and new
    /// values with the default equality comparer and raises PropertyChanging and PropertyChanged
    /// only when they differ. AllowNull lets null be assigned to the field without a warning, and
    /// MaybeNull makes reads be treated as possibly null.
    /// </summary>
    [ObservableProperty]
    [field: AllowNull, MaybeNull]
    private Key keyTest;

    /// <summary>
    /// First of thirty-two numbered key slots, key1 through key32, each following the same pattern
    /// as the test key, so Key1 through Key32 become separate bindable properties.
    /// </summary>
    [ObservableProperty]
    [field: AllowNull, MaybeNull]
    private Key key1;

    [ObservableProperty]
    [field: AllowNull, MaybeNull]
    private Key key2;

    [ObservableProperty]
    [field: AllowNull, MaybeNull]
    private Key key3;

    [ObservableProperty]
    [field: AllowNull, MaybeNull]
    private Key key4;

    [ObservableProperty]
    [field: AllowNull, MaybeNull]
    private Key key5;

    [ObservableProperty]
    [field: AllowNull, MaybeNull]
    private Key key6;

    [ObservableProperty]
    [field: AllowNull, MaybeNull]
    private Key key7;

    [ObservableProperty]
    [field: AllowNull, MaybeNull]
    private Key key8;

    [ObservableProperty]
    [field: AllowNull, MaybeNull]
    private Key key9;

    [ObservableProperty]
    [field: AllowNull, MaybeNull]
    private Key key10;

    [ObservableProperty]
    [field: AllowNull, MaybeNull]
    private Key key11;

    [ObservableProperty]
    [field: AllowNull, MaybeNull]
    private Key key12;

    [ObservableProperty]
    [field: AllowNull, MaybeNull]
    private Key key13;

    [ObservableProperty]
    [field: AllowNull, MaybeNull]
    private Key key14;

    [ObservableProperty]
    [field: AllowNull, MaybeNull]
    private Key key15;

    [ObservableProperty]
    [field: AllowNull, MaybeNull]
    private Key key16;

    [ObservableProperty]
    [field: AllowNull, MaybeNull]
    private Key key17;

    [ObservableProperty]
    [field: AllowNull, MaybeNull]
    private Key key18;

    [ObservableProperty]
    [field: AllowNull, MaybeNull]
    private Key key19;

    [ObservableProperty]
    [field: AllowNull, MaybeNull]
    private Key key20;

    [ObservableProperty]
    [field: AllowNull, MaybeNull]
    private Key key21;

    [ObservableProperty]
    [field: AllowNull, MaybeNull]
    private Key key22;

    [ObservableProperty]
    [field: AllowNull, MaybeNull]
    private Key key23;

    [ObservableProperty]
    [field: AllowNull, MaybeNull]
    private Key key24;

    [ObservableProperty]
    [field: AllowNull, MaybeNull]
    private Key key25;

    [ObservableProperty]
    [field: AllowNull, MaybeNull]
    private Key key26;

    [ObservableProperty]
    [field: AllowNull, MaybeNull]
    private Key key27;

    [ObservableProperty]
    [field: AllowNull, MaybeNull]
    private Key key28;

    [ObservableProperty]
    [field: AllowNull, MaybeNull]
    private Key key29;

    [ObservableProperty]
    [field: AllowNull, MaybeNull]
    private Key key30;

    [ObservableProperty]
    [field: AllowNull, MaybeNull]
    private Key key31;

    /// <summary>
    /// Last numbered key slot; a thirty-third key would need a new field here with the same two
    /// attributes to stay nullable-tolerant.
    /// </summary>
    [ObservableProperty]
    [field: AllowNull, MaybeNull]
    private Key key32;

    /// <summary>
    /// First of two LED slots, typed as Led rather than Key but annotated the same way, so it may
    /// hold null too.
    /// </summary>
    [ObservableProperty]
    [field: AllowNull, MaybeNull]
    private Led led1;

    /// <summary>
    /// Second LED slot, generated as the Led2 property with the same null rules as led1.
    /// </summary>
    [ObservableProperty]
    [field: AllowNull, MaybeNull]
    private Led led2;

}
