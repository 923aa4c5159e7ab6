/*
 * Saves objects of any type with BinaryFormatter, either to a given file path or into the
 * project's Resources folder as a .bytes asset, and loads them back from either place. Serialize
 * first copies any existing file to a ".bac" backup and deletes that backup only after the new
 * data is written, so a failed write leaves the previous contents beside it. Plain paths without
 * an extension get ".save" added, and all three file-path methods apply the same rule so a save
 * and a load of "slot1" meet at "slot1.save". A missing file or asset, or a SerializationException
 * while loading, gives default(T); TryDeserialize reports these cases through its bool result
 * instead.
 */
using System.IO;

using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
 
using UnityEngine;

public class BinarySerializer : ISerializer {

    /// <summary>
    /// Builds &lt;dataPath&gt;/Resources/&lt;fileName&gt;.bytes, for example "level1" becomes
    /// ".../Assets/Resources/level1.bytes"; because that path has an extension, Serialize keeps it
    /// as is.
    /// </summary>
    public void SerializeToResources<T>(string fileName, T data) {
        // .bytes is imported as a TextAsset, which DeserializeFromResources loads.
        string fullPath = string.Format("{0}/{1}/{2}.bytes", Application.dataPath, "Resources", fileName);
        this.Serialize<T>(fullPath, data);
    }

    public void Serialize<T>(string fullFilePath, T data) {
        // "slot1" becomes "slot1.save", while "slot1.dat" is left unchanged.
        if (!Path.HasExtension(fullFilePath)) {
            fullFilePath += ".save";
        }
        // The bool result is not used here. After this call the file always exists, so on a first
        // save the backup step copies an empty file.
        PathExists(fullFilePath);

        // The backup is taken before FileMode.Create truncates the file, so it holds the previous
        // save; the copy overwrites any older backup.
        string backUpFilePath = fullFilePath + ".bac";
        if (File.Exists(fullFilePath)) {
            File.Copy(fullFilePath, backUpFilePath, true);
        }

        FileStream fs = new FileStream(fullFilePath, FileMode.Create);
        BinaryFormatter formatter = new BinaryFormatter();

        try {
            formatter.Serialize(fs, data);
            File.Delete(backUpFilePath);
        } catch (SerializationException e) {
            Debug.LogError("Failed to serialize. Reason: " + e.Message);
            // After logging, the exception is rethrown so callers still see the failure; the
            // backup stays on disk because the delete above it was skipped.
            throw;
        } finally {
            fs.Close();
        }
    }

    public T DeserializeFromResources<T>(string fileName) {
        // fileName is a path relative to any Resources folder, given without the .bytes extension.
        TextAsset binary = Resources.Load<TextAsset>(fileName);
        if (binary == null) {
            Debug.Log("Nothing to load");
            // For a reference type T this is null, so callers must check the result.
            return default(T);
        }

        T deserializedObject;

        try {
            BinaryFormatter formatter = new BinaryFormatter();
            using (MemoryStream stream = new MemoryStream(binary.bytes)) {
                deserializedObject = (T)formatter.Deserialize(stream);
            }
        } catch (SerializationException e) {
            Debug.LogError("Failed to deserialize. Reason: " + e.Message);
            return default(T);
        }
        return deserializedObject;
    }

    /// <summary>
    /// Reads the whole file into memory before deserializing, so the file is not kept open during
    /// deserialization.
    /// </summary>
    public T Deserialize<T>(string fullFilePath) {
        if (!Path.HasExtension(fullFilePath)) {
            fullFilePath += ".save";
        }

        if (!File.Exists(fullFilePath)) {
            Debug.Log("Nothing to load");
            return default(T);
        }

        byte[] bytes = File.ReadAllBytes(fullFilePath);

        T deserializedObject;

        try {
            BinaryFormatter formatter = new BinaryFormatter();
            using (MemoryStream stream = new MemoryStream(bytes)) {
                deserializedObject = (T)formatter.Deserialize(stream);
            }
        } catch (SerializationException e) {
            Debug.LogError("Failed to deserialize. Reason: " + e.Message);
            // A failure returns the same default(T) as a missing file; TryDeserialize is the way
            // to tell failure apart from a stored default value.
            return default(T);
        }
        return deserializedObject;
    }

    public bool TryDeserialize<T>(string fullFilePath, out T result) {
        // Every false return leaves result at default(T), so the out value is always assigned.
        result = default(T);

        if (!Path.HasExtension(fullFilePath)) {
            fullFilePath += ".save";
        }

        if (!File.Exists(fullFilePath)) {
            Debug.Log("Nothing to load");
            return false;
        }

        byte[] bytes = File.ReadAllBytes(fullFilePath);

        try {
            BinaryFormatter formatter = new BinaryFormatter();
            using (MemoryStream stream = new MemoryStream(bytes)) {
                result = (T)formatter.Deserialize(stream);
            }
        } catch (SerializationException e) {
            Debug.LogError("Failed to deserialize. Reason: " + e.Message);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns whether the file already existed. When it is missing, the method creates the
    /// directory and a zero-length file, and disposes the handle at once so the later FileStream
    /// can open the file.
    /// </summary>
    private bool PathExists(string fullFilePath) {
        if (!File.Exists(fullFilePath)) {
            Directory.CreateDirectory(Path.GetDirectoryName(fullFilePath));
            File.Create(fullFilePath).Dispose();
            return false;
        }

        return true;
    }
}
