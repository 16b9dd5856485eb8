using System;
using System.IO;
using System.Security.Cryptography;
using Newtonsoft.Json;
using UnityEngine;

// Reads JSON save files, decrypting them first when they were written encrypted (AES-256, CBC, PKCS7)

public class JSONDataService : IDataService
{
    private const string KEY = "6A3F1C9E8B2D4F7A0E5C3B1D9F8A7E6C2B4D6F8A0C2E4B6D8F1A3C5E7092B4D6";
    private const string IV = "4F2A9C7E1B3D5F8A6C0E2B4D7F9A1C3E";

    public T LoadData<T>(string relativePath, bool encrypted)
    {
        string path = Application.persistentDataPath + relativePath;
        // A missing or unreadable file throws, so the caller decides how to report it.
        if (!File.Exists(path)) throw new FileNotFoundException($"{path} does not exist!");

        string json = encrypted ? ReadEncryptedData(path) : File.ReadAllText(path);
        return JsonConvert.DeserializeObject<T>(json);
    }

    private string ReadEncryptedData(string path)
    {
        using Aes aes = Aes.Create();
        aes.Key = Convert.FromHexString(KEY);
        aes.IV = Convert.FromHexString(IV);
        byte[] plain = aes.DecryptCbc(File.ReadAllBytes(path), aes.IV, PaddingMode.PKCS7);
        return System.Text.Encoding.UTF8.GetString(plain);
    }
}
