/*
 * Avalonia user control whose only code is a constructor that builds its layout through the
 * generated InitializeComponent call.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace SOLBELIA;

public partial class SettingsFsbAepResearchView  : UserControl
{
    public SettingsFsbAepResearchView()
    {
        InitializeComponent(true);
    }
}
