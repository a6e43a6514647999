/*
 * Turns a toolbar manager's items into a filtered category list and a filtered command list for a
 * customization panel. The generated change hooks drive all refreshes. Category search text
 * rebuilds Categories. Changing the selected category or the command search text rebuilds
 * Commands, wrapping each item in a new view model sorted by header. The clear commands only reset
 * search text, and the hooks do the rest.
 */
using Avalonia.Controls.Shapes;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Customization;
public partial class CommandsListControlViewModel : ObservableObject {
    [ObservableProperty]
    ToolbarManager manager;
    [ObservableProperty]
    List<string> categories;
    [ObservableProperty]
    string selectedCategory;
    [ObservableProperty]
    List<ToolbarItemCustomizationViewModel> commands;
    [ObservableProperty]
    ToolbarItemCustomizationViewModel selectedCommand;
    [ObservableProperty]
    bool categorySearchCommandVisible;
    [ObservableProperty]
    bool commandSearchCommandVisible;
    [ObservableProperty]
    string categorySearchText;
    [ObservableProperty]
    string commandSearchText;
    public CommandsListControlViewModel(ToolbarManager manager) {
        // Assigns the field, so no notification fires; this must precede UpdateCategories, which
        // reads Manager.
        this.manager = manager;
        UpdateCategories();
        categorySearchCommandVisible = true;
        commandSearchCommandVisible = true;
        // Setting the property runs OnSelectedCategoryChanged, which fills Commands for the first
        // time.
        SelectedCategory = AllCategoryName;
    }

    string AllCategoryName => "All";
    void UpdateItems() {
        List<ToolbarItemCustomizationViewModel> items;
        // Both branches drop separators and reference items; "All" skips the category test.
        if(SelectedCategory == AllCategoryName)
            items = Manager.Items.Where(it => !(it is ToolbarSeparatorItem) && !it.IsReference).Select(it => new ToolbarItemCustomizationViewModel(it)).OrderBy(it => it.Header).ToList();
        else
            items = Manager.Items.Where(it => !(it is ToolbarSeparatorItem) && it.Category == SelectedCategory && !it.IsReference).Select(item => new ToolbarItemCustomizationViewModel(item)).OrderBy(it => it.Header).ToList();
        if(!string.IsNullOrEmpty(CommandSearchText)) {
            var lowText = CommandSearchText.ToLowerInvariant();
            // Case-insensitive substring match on the precomputed lowercase header, so "sav" finds
            // "Save File".
            items = items.Where(it => it.HeaderLower.Contains(lowText)).ToList();
        }
        Commands = items;
    }
    void UpdateCategories() {
        var list = Manager.Items.Where(it => !string.IsNullOrEmpty(it.Category)).GroupBy(item => item.Category).Select(g => g.Key).ToList();
        // "All" goes through the same search filter, so text such as "xyz" can hide it too.
        list.Add(AllCategoryName);
        if(!string.IsNullOrEmpty(CategorySearchText)) {
            var lowText = CategorySearchText.ToLowerInvariant();
            list = list.Where(lt => lt.ToLowerInvariant().Contains(lowText)).ToList();
        }
        Categories = list;
    }
    [RelayCommand]
    private void CommandSearchTextClear() {
        CommandSearchText = string.Empty;
    }
    [RelayCommand]
    private void CategorySearchTextClear() {
        CategorySearchText = string.Empty;
    }
    partial void OnSelectedCategoryChanged(string value) {
        UpdateItems();
    }
    partial void OnCategorySearchTextChanged(string value) {
        UpdateCategories();
        // The search command shows only while the text is empty.
        CategorySearchCommandVisible = string.IsNullOrEmpty(value);
    }
    partial void OnCommandSearchTextChanged(string value) {
        CommandSearchCommandVisible = string.IsNullOrEmpty(value);
        UpdateItems();
    }

}
