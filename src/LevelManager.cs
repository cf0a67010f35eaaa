using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Assets.Scripts.LevelCreation;

public class LevelManager : MonoBehaviour
{
	void Awake()
	{
		//this was in life of other game, not sure if needed
		//whatever it is, it fixes a serialization issue
		if ( Application.platform == RuntimePlatform.IPhonePlayer )
		{
			System.Environment.SetEnvironmentVariable( "MONO_REFLECTION_SERIALIZER", "yes" );
		}
	}


	//Level save level binary takes in a level, which contans a list of every thing in a level and saves it to a file at path 
	// Application.dataPath + "/Resources/" + Constants.LEVEL_FOLDER + level.worldNumber + "/" + level.worldNumber + "-" + level.levelNumber + ".txt" 
	public static void SaveLevelBinary( Level level )
	{
		BinaryFormatter bf = new BinaryFormatter();

		string path = Application.dataPath + "/Resources/" + Constants.LEVEL_FOLDER + level.worldNumber + "/" + level.worldNumber + "-" + level.levelNumber + ".txt";

		//this makes the file, it makes it at path.
		FileStream file = File.Open( path, FileMode.OpenOrCreate, FileAccess.ReadWrite );

		//writes the file, works just like a StreamWriter would
		bf.Serialize( file, level );

		//closes the filestream
		file.Close();
	}


	//loads the file that is specified by levelNumber and worldNum
	public static Level LoadLevelBinary( int levelNumber, int worldNum )
	{
		string path = GetPathForLevel( levelNumber, worldNum );
		return LoadLevelBinary( path );
	}

	//loads the file that is the path at levelFilePath
	public static Level LoadLevelBinary( string filePath )
	{
		//points to the file to be read
		//determines if file on disk or builtin to app
		Level level;
		TextAsset bindata = Resources.Load( filePath ) as TextAsset;
		if ( bindata == null ) {
			Debug.LogError( "Unable to find file: " + filePath );
			return null;
		}
		Stream stream = new MemoryStream( bindata.bytes );
		//this just reads the file, works just like a StreamReader would
		BinaryFormatter bf = new BinaryFormatter();

		//The deserializer always returns the base class type, which is expected.
		//You have to cast to the right type before using the object.
		level = (Level)bf.Deserialize( stream );

		string filename = Path.GetFileName( filePath );

		LevelParseResult parseResult = LevelManager.ParseFilename( filename );
		level.levelNumber = parseResult.LevelNumber;
		level.worldNumber = parseResult.WorldNumber;

		return level;
	}


	//gets the file path to be used when loading it up in loadlevel
	public static string GetPathForLevel( int levelnumber, int worldNum )
	{
		//build file string directing it at specific file
		string fileName = worldNum + "-" + levelnumber;
		return System.String.Format( "{0}{1}/{2}", Constants.LEVEL_FOLDER,
		                             worldNum, fileName );
	}

	public static LevelParseResult ParseFilename( string filename )
	{
		//gets world and level number from filename
		string[] levelNums = filename.Split( '-' );
		int worldNum = int.Parse( levelNums[0] );
		int levelnumber = int.Parse( levelNums[1] );

		return new LevelParseResult()
		{
			WorldNumber = worldNum,
			LevelNumber = levelnumber
		};
	}

}
