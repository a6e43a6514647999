/*
 * Wraps a drag-and-drop data object so callers can list formats and read data. Writes take effect
 * only when the wrapped object is Avalonia's concrete DataObject and are dropped otherwise.
 */
#nullable enable
using System;
using System.Collections.Generic;
using Avalonia.Input;

namespace Zenlavo.AvaloniaUI.Controls.DataControl;

public class DragDropData {
    readonly IDataObject dataObject;
    internal DragDropData(IDataObject dataObject) {
        this.dataObject = dataObject;
    }

    internal IDataObject GetData() {
        return dataObject;
    }

    public bool Contains(string dataFormat) {
        return dataObject.Contains(dataFormat);
    }
    public object? Get(string dataFormat) {
        return dataObject.Get(dataFormat);
    }

    public void Set(string dataFormat, object value) {
        if(dataObject is Avalonia.Input.DataObject dataObject2)
            dataObject2.Set(dataFormat, value);
    }

    public IEnumerable<string> GetDataFormats() {
        return dataObject.GetDataFormats();
    }
}
