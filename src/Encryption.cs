/*
 * Encrypts and decrypts strings with Rijndael, using a key and IV derived from the PlayerPrefs
 * value stored under "PASSWORD". The first EncryptString or DecryptString call derives both and
 * caches them in static fields. Later calls reuse them until ClearKey resets them. The password
 * must therefore be in PlayerPrefs before first use, and ClearKey must follow any change to it.
 * DecryptString expects the Base64 text that EncryptString returns.
 */
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// インテグレーション
/// ・PlayerPrefsのパスワードの設定が必要
/// </summary>
public static class Encryption
{
    /// <summary>
    /// Only a null key triggers derivation, so key and iv are always set and cleared together.
    /// </summary>
    static byte[] key;
    static byte[] iv;

    /// <summary>
    /// 値を暗号化して返す
    /// </summary>
    /// <returns>暗号化された文字列</returns>
    /// <param name="sourceString">暗号化する文字列</param>
    public static string EncryptString(string sourceString)
    {
        var rm = new RijndaelManaged();
        if (key == null) {
            // KeySize and BlockSize are given in bits, and the derivation below sizes its byte
            // arrays from them.
            GenerateKeyFromPassword(rm.KeySize, out key, rm.BlockSize, out iv);
        }
        rm.Key = key;
        rm.IV = iv;
        byte[] byteStr = System.Text.Encoding.UTF8.GetBytes(sourceString);
        ICryptoTransform encryptor = rm.CreateEncryptor();
        byte[] enc = encryptor.TransformFinalBlock(byteStr, 0, byteStr.Length);
        encryptor.Dispose();
        string encMsg = System.Convert.ToBase64String(enc);
        return encMsg;
    }

    /// <summary>
    /// 値を復号化する
    /// </summary>
    /// <returns>復号化された文字列</returns>
    /// <param name="sourceString">EncryptStringで返された文字列</param>
    public static string DecryptString(string sourceString)
    {
        var rm = new RijndaelManaged();
        if (key == null) {
            GenerateKeyFromPassword(rm.KeySize, out key, rm.BlockSize, out iv);
        }
        rm.Key = key;
        rm.IV = iv;
        byte[] byteStr = System.Convert.FromBase64String(sourceString);
        ICryptoTransform decryptor = rm.CreateDecryptor();
        byte[] dec = decryptor.TransformFinalBlock(byteStr, 0, byteStr.Length);
        decryptor.Dispose();
        string decMsg = System.Text.Encoding.UTF8.GetString(dec);
        return decMsg;
    }

    static void GenerateKeyFromPassword(int keySize, out byte[] key, int blockSize, out byte[] iv)
    {
        byte[] ivStr = System.Text.Encoding.UTF8.GetBytes("SALT_PLACEHOLDER");
        var deriveBytes = new Rfc2898DeriveBytes(PlayerPrefs.GetString("PASSWORD"), ivStr);
        deriveBytes.IterationCount = 1000;
        // The key and the IV come in order from one derivation stream. With the default 256-bit
        // key and 128-bit block, the key is the first 32 bytes and the IV the next 16.
        key = deriveBytes.GetBytes(keySize / 8);
        iv = deriveBytes.GetBytes(blockSize / 8);
    }

    /// <summary>
    /// キーを再生成する
    /// </summary>
    public static void ClearKey()
    {
        key = null;
        iv = null;
    }
}
