/*
 * Avalonia user control whose constructor builds its markup through InitializeComponent and which
 * implements IDockManagerSave by handing work to SaveTools. Save and Load each pass the control's
 * DockManager along with a path from the caller, and GetFileName returns a fixed name for the
 * control.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using SyvaRa;

namespace SOLBELIA;

public partial class TabFstekLfPeminResearchView : UserControl, IDockManagerSave
{
    //----------------------------------------------------------------------------------------------------
    #region Конструктор
    //----------------------------------------------------------------------------------------------------
    public TabFstekLfPeminResearchView()
    {
        //Разметка компонента
        InitializeComponent();
    }
    //----------------------------------------------------------------------------------------------------
    #endregion
    //----------------------------------------------------------------------------------------------------

    //----------------------------------------------------------------------------------------------------
    #region Сохранение/Загрузка состояния DockManager
    //----------------------------------------------------------------------------------------------------
    public void Save(string path) => SaveTools.SaveDock(DockManager, path);
    /// <summary>
    /// Load mirrors Save: both give the same DockManager to SaveTools with the caller's path, and
    /// this class chooses no path of its own.
    /// </summary>
    public void Load(string path) => SaveTools.LoadDock(DockManager, path);
    /// <summary>
    /// nameof yields the string "TabFstekLfPeminResearchView" at compile time, so renaming the
    /// class changes the returned name.
    /// </summary>
    public string GetFileName() => nameof(TabFstekLfPeminResearchView);
    //----------------------------------------------------------------------------------------------------
    #endregion
    //----------------------------------------------------------------------------------------------------
}
