/*
 * Decrypts a whole save stream into memory once, then hands out typed values through a
 * BinaryReader, so callers must read in the same order and types that EncryptedWriter wrote.
 * SaveVersion is set only by the byte-array constructor and is otherwise 0; it picks how older
 * saves are read, with versions 12 to 29 holding obscured values in encrypted int form and
 * versions below 12 holding shifted enum ids. Lists come as an int count followed by the elements.
 */
using UnityEngine;
using System.IO;
using System.Security.Cryptography;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class EncryptedReader : SaveEncryption, System.IDisposable
{
    protected BinaryReader reader;
    public int SaveVersion;
	#region READ

	public EncryptedReader(string filePath)
    {
        Initialize(new FileStream(filePath, FileMode.Open));
    }
    public EncryptedReader(byte[] stream, int _version)
    {
        SaveVersion = _version;
        Initialize(new MemoryStream(stream));
    }
    void Initialize(Stream _data)
    {
        
        SetCryptoKey();        

        using (ICryptoTransform ic = algorithm.CreateDecryptor())
        {
            using (CryptoStream cs = new CryptoStream(_data, ic, CryptoStreamMode.Read))
            {                
                // The buffer is sized to the encrypted length; with throwOnEndOfStream false,
                // shorter decrypted output leaves the trailing bytes zero instead of throwing.
                byte[] data = new byte[_data.Length];                
                cs.ReadAtLeast(data, data.Length, false);
                MemoryStream ms = new MemoryStream(data);
                reader = new BinaryReader(ms);
            }
        }
    }

    ~EncryptedReader()
    {
        if (reader != null)
        {
            Close();
        }
    }

    public void Close()
    {
        // Only drops the reference; any read after Close or Dispose fails on the null reader.
        reader = null;
    }

    public void Dispose()
    {
        Close();
    }      

    public bool ReadBool()
    {
        return reader.ReadBoolean();
    }

    public int ReadInt()
    {
        return reader.ReadInt32();
    }

    public void ReadInt(ref int _int)
    {
        _int = ReadInt();
    }

    public ObscuredInt ReadObscuredInt()
    {
        ObscuredInt val = 0;
        // Versions 12 through 29 stored the obscured value's encrypted int, restored with
        // SetEncrypted; other versions store the plain int.
        if (SaveVersion >= 12 && SaveVersion < 30)
        {
            val.SetEncrypted(reader.ReadInt32());
        }
        else
        {
            val = reader.ReadInt32();
        }
        return val;
    }

    public void ReadObscuredInt(ref ObscuredInt _int)
    {
        _int = ReadObscuredInt();
    }

    public float ReadFloat()
    {
        return reader.ReadSingle();
    }

    public ObscuredFloat ReadObscuredFloat()
    {
        ObscuredFloat val = 0f;
        if(SaveVersion >= 12 && SaveVersion < 30 )
        {
            // In that range the float's four bytes are its encrypted form, so they are read as
            // Int32.
            val.SetEncrypted(reader.ReadInt32());
        }
        else
        {
            val = reader.ReadSingle();
        }        
        return val;
    }
    
    public string ReadString()
    {
        return reader.ReadString();
    }
    public T ReadEnum<T>()
    {
        // Saves before version 12 used older numbering, and monster ids above 88 move up by 5, so
        // a stored 89 becomes 94.
        if (typeof(T) == typeof(MonsterDatabase.MonsterId) && SaveVersion < 12)
        {
            var value = (MonsterDatabase.MonsterId)reader.ReadInt32();
            if ((int)value > 88)
            {
                value = value + 5;
            }
            return (T)(object)value;
        }
        else if (typeof(T) == typeof(ActiveItems.eItemActiveClasses) && SaveVersion < 12)
        {
            var value = (ActiveItems.eItemActiveClasses)reader.ReadInt32();
            // Active item ids above 35 move up by 3, so 36 becomes 39.
            if ((int)value > 35)
            {
                value = value + 3;
            }

            return (T)(object)value;
        }
        else if (typeof(T) == typeof(PassiveItems.eItemPassiveClasses) && SaveVersion < 12)
        {
            var value = (PassiveItems.eItemPassiveClasses)reader.ReadInt32();
            // Passive item ids from 9 up move by 1, so 9 becomes 10 while 8 stays.
            if ((int)value >= 9)
            {
                value = value + 1;
            }
            return (T)(object)value;
        }
        else
        {
            // Any other type gets the raw Int32 cast to T.
            var val = reader.ReadInt32();
            return (T)(object)val;
        }        
    }

    public void ReadEnum<T>(ref T _int)
    {
        _int = ReadEnum<T>();
    }

    public List<int> ReadIntList()
    {
        List<int> list = new List<int>();
        FillList(list);
        return list;
    }

    public List<string> ReadStringList()
    {
        List<string> list = new List<string>();
        FillList(list);
        return list;
    }
    public void FillList(List<int> list)
    {
        // Clearing first lets a caller reuse a list; a count of zero or less leaves it empty.
        list.Clear();
        var count = ReadInt();
        for (int i = 0; i < count; i++)
        {
            list.Add(ReadInt());
        }
    }

    public void FillList(List<float> list)
    {
        list.Clear();
        var count = ReadInt();
        for (int i = 0; i < count; i++)
        {
            list.Add(ReadFloat());
        }
    }

    public void FillList(List<string> list)
    {
        list.Clear();
        var count = ReadInt();
        for (int i = 0; i < count; i++)
        {
            list.Add(ReadString());
        }
    }

    #endregion
}
