namespace SolriTra;

/// <summary>
/// Raised when a card has applied new parameters.
/// </summary>
public class AdcDacUpdatedArgs : EventArgs
{
}

/// <summary>
/// Raised when a card has read a block and computed its spectrum; AdcDac is that card.
/// </summary>
public class DataGettedEventArgs : EventArgs
{
    public AdcDacBase AdcDac { get; }

    public DataGettedEventArgs(AdcDacBase adcDac)
    {
        AdcDac = adcDac;
    }
}
