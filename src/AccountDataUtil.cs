/*
 * Stores one player name as a small binary file under Application.dataPath + "/data/" and reads it
 * back. SaveAccountData encodes the name into memory with BinaryWriter and passes the bytes to
 * SaveLocalFile, which replaces any existing file. LoadAccountData gets the bytes through
 * GetLocalFile and decodes them with BinaryReader, so both sides must use the same file name.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 账户数据存储工具类
/// </summary>
public class AccountDataUtil : Singleton<AccountDataUtil>
{
    /// <summary>
    /// 保存数据
    /// </summary>
    /// <param name="FileName"></param>
    /// <param name="playerName"></param>
    /// <returns></returns>
    public bool SaveAccountData(string FileName, string playerName)
    {
        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream);
        // Write(string) stores a length prefix before the UTF-8 bytes, which ReadString expects;
        // for example, "Tom" becomes four bytes, 3 followed by the three letters.
        writer.Write(playerName);
        if (!SaveLocalFile(FileName, stream.ToArray()))
        {
            writer.Close();
            return false;
        }
        writer.Close();
        return true;
    }
    /// <summary>
    /// 保存数据到本地文件
    /// </summary>
    /// <param name="fileName"></param>
    /// <param name="data"></param>
    /// <returns></returns>
    private bool SaveLocalFile(string fileName, byte[] data)
    {
        string path = Application.dataPath + "/data/" + fileName;
        // The file is deleted first because FileMode.CreateNew throws when the file already
        // exists.
        if (File.Exists(path))
        {
            File.Delete(path);
        }
        FileStream stream = new FileStream(path, FileMode.CreateNew);
        if (stream == null)
        {
            return false;
        }
        stream.Write(data, 0, data.Length);
        stream.Close();
        return true;
    }

    /// <summary>
    /// 读取数据
    /// </summary>
    /// <param name="fileName"></param>
    /// <returns></returns>
    public string LoadAccountData(string fileName)
    {
        byte[] data = GetLocalFile(fileName);
        if (data == null)
        {
            return null;
        }
        MemoryStream stream = new MemoryStream(data);
        BinaryReader reader = new BinaryReader(stream);

        // Only the first length-prefixed string in the data is read.
        string playerName = reader.ReadString();

        return playerName;
    }

    /// <summary>
    /// 获得本地文件
    /// </summary>
    /// <param name="fileName"></param>
    /// <returns></returns>
    public byte[] GetLocalFile(string fileName)
    {
        string path = Application.dataPath + "/data/" + fileName;
        if (!File.Exists(path))
        {
            return null;
        }

        FileStream stream = new FileStream(path, FileMode.Open);
        // An empty file returns null just like a missing one, so LoadAccountData returns null in
        // both cases.
        if (stream == null || stream.Length == 0)
        {
            if (stream != null)
            {
                stream.Close();
            }
            return null;
        }
        byte[] data = new byte[stream.Length];
        stream.Read(data, 0, data.Length);
        stream.Close();

        return data;
    }
}
