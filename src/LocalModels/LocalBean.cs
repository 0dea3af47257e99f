namespace LocalModels
{
    /// <summary>
    /// Base of every table row (bean); a row's public fields are filled from one JSON object of its
    /// table file.
    /// </summary>
    public class LocalBean
    {
    }
}
