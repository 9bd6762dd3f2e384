/*
 * Collects typed values in an in-memory BinaryWriter and writes nothing to disk until Close,
 * Dispose or the finalizer runs. At that point Save encrypts the buffered bytes and replaces the
 * file at filePath. Writes must match EncryptedReader's reads in order and type. Lists are written
 * as an int count then the elements, and WriteIsNotNull writes a bool flag a reader can test
 * before reading an object.
 */
using UnityEngine;
using System.IO;
using System.Security.Cryptography;
using System.Collections.Generic;

public class EncryptedWriter : SaveEncryption, System.IDisposable
{
	#region WRITE

	private BinaryWriter writer;
    private MemoryStream ms;
    private string filePath = string.Empty;

    public EncryptedWriter(string _filepath)
    {
        filePath = _filepath;
        ms = new MemoryStream();      
        writer = new BinaryWriter(ms);         
    }

    ~EncryptedWriter()
    {
        if (writer != null)
        {
            Close();
        }
    }

    public void Close()
    {
        Save();
        writer = null;
        ms.Dispose();
        ms = null;            
    }

    public void Dispose()
    {
        // Close sets writer to null, so this check keeps a second call from saving again.
        if (writer != null)
        {
            Close();
        }
    }

    private void Save()
    {
        writer.Flush();
        ms.Flush();
        // GetBuffer returns the whole internal array, which can be longer than the data, so only
        // ms.Length bytes are encrypted.
        byte[] data = ms.GetBuffer();

        SetCryptoKey();

        using (ICryptoTransform ic = algorithm.CreateEncryptor())
        {
            using (CryptoStream cs = new CryptoStream(new FileStream(filePath, FileMode.Create), ic, CryptoStreamMode.Write))
            {

                cs.Write(data, 0, (int)ms.Length);
                cs.FlushFinalBlock();
            }
        }

        writer.Close();
        ms.Close();
    }

    public virtual void Write(bool data)
	{
        writer.Write(data);
	}

    public virtual void Write(int data)
    {
        writer.Write(data);
    }   

    public virtual void WriteString(string data)
    {
        writer.Write(data);
    }

    public virtual void Write(float data)
    {
        writer.Write(data);
    }
    public virtual void Write(System.Enum data)
    {
        // Enums are stored as a four-byte int, read back by ReadEnum.
        writer.Write(System.Convert.ToInt32(data));
    }

    public bool WriteIsNotNull(object obj)
	{
		bool isNotNull = (obj != null);
        writer.Write(isNotNull);
		return isNotNull;
	}

    public void WriteList(List<int> list)
    {
        Write(list.Count);
        for (int i = 0; i < list.Count; i++)
        {
            Write(list[i]);
        }
    }

    public void WriteList(List<float> list)
    {
        Write(list.Count);
        for (int i = 0; i < list.Count; i++)
        {
            Write(list[i]);
        }
    }
	#endregion
}
