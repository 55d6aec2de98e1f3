using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// One save file under Application.persistentDataPath, made of a block per registered key. A block
/// is loaded as soon as its owner registers; Save writes every block back (on application pause and
/// quit, and whenever an owner asks). Blocks of the file whose owner has not registered yet are kept.
/// </summary>
public class SaveGameManager : Singleton<SaveGameManager>
{
	public const string FILE_NAME = "savegame.dat";

	private Dictionary<string, RegisteredGameData> m_Registered = new Dictionary<string, RegisteredGameData>();
	private Dictionary<string, byte[]> m_Blocks;

	public static string FilePath
	{
		get { return Path.Combine(Application.persistentDataPath, FILE_NAME); }
	}

	public override void Awake()
	{
		m_DontDestroyOnLoad = true;
		base.Awake();
	}

	/// <summary>
	/// A key registered again replaces the earlier handlers. A block that cannot be read is reset.
	/// </summary>
	public void Register(string i_Key, RegisteredGameData.Load i_Load, RegisteredGameData.Save i_Save, RegisteredGameData.Reset i_Reset)
	{
		m_Registered[i_Key] = new RegisteredGameData(i_Load, i_Save, i_Reset);
		byte[] data;
		if (Blocks.TryGetValue(i_Key, out data))
		{
			try
			{
				using (BinaryReader reader = new BinaryReader(new MemoryStream(data)))
				{
					i_Load(reader);
				}
			}
			catch (IOException)
			{
				i_Reset();
			}
		}
	}

	public void Save()
	{
		foreach (KeyValuePair<string, RegisteredGameData> pair in new List<KeyValuePair<string, RegisteredGameData>>(m_Registered))
		{
			// An owner that was destroyed keeps its last saved block.
			UnityEngine.Object owner = pair.Value.m_Save.Target as UnityEngine.Object;
			if (!ReferenceEquals(owner, null) && owner == null)
			{
				m_Registered.Remove(pair.Key);
				continue;
			}
			MemoryStream stream = new MemoryStream();
			using (BinaryWriter writer = new BinaryWriter(stream))
			{
				pair.Value.m_Save(writer);
			}
			Blocks[pair.Key] = stream.ToArray();
		}

		string path = FilePath;
		using (BinaryWriter file = new BinaryWriter(File.Create(path + ".tmp")))
		{
			file.Write(Blocks.Count);
			foreach (KeyValuePair<string, byte[]> block in Blocks)
			{
				file.Write(block.Key);
				file.Write(block.Value.Length);
				file.Write(block.Value);
			}
		}
		File.Move(path + ".tmp", path, true);
	}

	public void ResetAll()
	{
		foreach (RegisteredGameData data in new List<RegisteredGameData>(m_Registered.Values))
		{
			data.m_Reset();
		}
		Save();
	}

	/// <summary>
	/// The blocks of the save file, read on first use. A missing or damaged file gives none.
	/// </summary>
	private Dictionary<string, byte[]> Blocks
	{
		get
		{
			if (m_Blocks == null)
			{
				m_Blocks = new Dictionary<string, byte[]>();
				if (File.Exists(FilePath))
				{
					try
					{
						using (BinaryReader file = new BinaryReader(File.OpenRead(FilePath)))
						{
							for (int count = file.ReadInt32(); count > 0; count--)
							{
								string key = file.ReadString();
								m_Blocks[key] = file.ReadBytes(file.ReadInt32());
							}
						}
					}
					catch (Exception)
					{
						m_Blocks.Clear();
					}
				}
			}
			return m_Blocks;
		}
	}

	private void OnApplicationPause(bool i_Paused)
	{
		if (i_Paused)
		{
			Save();
		}
	}

	private void OnApplicationQuit()
	{
		Save();
	}
}
