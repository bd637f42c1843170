using System.Runtime.Serialization;

/// <summary>
/// Base of the saved data classes: Init runs once their JSON is read, so old saves can migrate.
/// </summary>
public class baseStringData
{
    protected virtual void Init()
    {
    }

    [OnDeserialized]
    void OnDeserialized(StreamingContext context)
    {
        Init();
    }
}
