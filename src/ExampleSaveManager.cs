/*
 * Saves and loads a PlayerData object as a file under the app's persistent data folder. Saving
 * turns the object into JSON text through StringSerializationAPI, encrypts it with the Rijndael
 * class and a fixed key, and writes the result with BinaryFormatter; loading reverses those steps,
 * with a binder that only lets a byte array be read. Start must run before saving or loading, since
 * only it builds the save path.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class ExampleSaveManager : MonoBehaviour
{
    public PlayerData Data;
    public string FileName = "pData.dat";
    public string PreviousVersionFileName = "oldVerData.dat";

    private string _fullFilePath = string.Empty;

    // IMPORTANT - you must set this to the same value when saving and when loading, else decryption will fail
    // Security WARNING - this value will exist in source code, so it's not that secret..
    private string _cryptoKey = "CHANGE_ME_CRYPTO_KEY";


    private void Start()
    {
        // Until this runs the path is empty, and File.Create would throw on it.
        _fullFilePath = Path.Combine(Application.persistentDataPath, FileName);
    }

    public void SaveButtonClicked()
    {
        var binaryFormatter = new BinaryFormatter();
        // File.Create overwrites any existing save of the same name.
        var file = File.Create(_fullFilePath);

        // We could use the Newtonsoft JSON library, or Unity's built-in JsonUtilities instead
        // You can store the serialized string representation of your object any way you like
        // for example you could write it to PlayerPrefs or to an HTTP server
        var serialized = StringSerializationAPI.Serialize(typeof(PlayerData), Data);

        // encrypt it
        var rijndael = new Rijndael();
        var cipher = rijndael.Encrypt(serialized, _cryptoKey);

        // write it to a file as binary data 
        binaryFormatter.Serialize(file, cipher);
        file.Close();

    }


    public void LoadButtonClicked()
    {
        // Loading reads the file that saving writes to.
        if (File.Exists(_fullFilePath))
        {
            var binaryFormatter = new BinaryFormatter();
            // Set before Deserialize so that the binder is consulted for every type named in the
            // stream.
            binaryFormatter.Binder = new ByteArrayOnlyBinder();
            string decrypted;
            using (var file = File.Open(_fullFilePath, FileMode.Open))
            {
                // convert the BinaryFormatter serialized data back to a string
                byte[] binaryData = binaryFormatter.Deserialize(file) as byte[];
                var rijndael = new Rijndael();
                decrypted = rijndael.Decrypt(binaryData, _cryptoKey);
            }

            // populate your game's state
            Data = (PlayerData)StringSerializationAPI.Deserialize(typeof(PlayerData), decrypted);
        }
        else
        {
            // this is where you'd create a default state for your game from scratch, since you couldn't find a save file to load
            // typically this method would get called on new game, and other code would do this:
            // 1. look to see if a save file exists
            // 2. if so, try to load it
            // 3. if that save file doesn't exist, or can't be loaded, call this method to start with a clean game state
            Debug.Log("No Save Data found, creating empty save file");
            // These arguments give 10 level slots, 10 weapon slots, IsAwesome true and Power 2.3.
            Data = new PlayerData(10, 10, true, 2.3f);
        }
    }

    // the save file only ever holds a byte array, so no other type may be created while reading it
    private sealed class ByteArrayOnlyBinder : SerializationBinder
    {
        /// <summary>
        /// Called for each type name found in the stream; returning byte[] lets it be built, and
        /// throwing stops Deserialize before any other object is created.
        /// </summary>
        public override System.Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == typeof(byte[]).FullName) return typeof(byte[]);
            throw new SerializationException("Unexpected type in save file: " + typeName);
        }
    }

}
