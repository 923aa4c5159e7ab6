/// <summary>
/// Passes save and load calls straight to a BinarySerializer created in the constructor, so the
/// file rules are those of that serializer: paths without an extension get ".save", and failed or
/// missing loads return default.
/// </summary>
public class DataManager {
    private ISerializer serializer;

    public DataManager() {
        serializer = new BinarySerializer();
    }

    public void Save<T>(string fullFilePath, T data) {
        serializer.Serialize(fullFilePath, data);
    }

    public void SaveToResources<T>(string fileName, T data) {
        serializer.SerializeToResources(fileName, data);
    }

    public T Load<T>(string fullFilePath) {
        return serializer.Deserialize<T>(fullFilePath);
    }

    public bool TryLoad<T>(string fullFilePath, out T result) {
        return serializer.TryDeserialize(fullFilePath, out result);
    }

    public T LoadFromResources<T>(string fileName) {
        return serializer.DeserializeFromResources<T>(fileName);
    }
}
