/// <summary>
/// Save file format used by DataManager; BinarySerializer is the one in use.
/// </summary>
public interface ISerializer {
    void Serialize<T>(string fullFilePath, T data);
    void SerializeToResources<T>(string fileName, T data);
    T Deserialize<T>(string fullFilePath);
    bool TryDeserialize<T>(string fullFilePath, out T result);
    T DeserializeFromResources<T>(string fileName);
}
