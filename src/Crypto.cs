/*
 * Encrypts and decrypts strings with AES-256 in CBC mode under a password. The packed result is
 * Base64 of an 8-byte marker, an 8-byte random salt and the ciphertext. Both directions derive key
 * and IV from the password and salt through deriveKey, so decode needs only the password. hash64
 * separately gives a Base64 SHA-1 digest.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;

public static class CryptoExtensions
{
    public static T[] SubArray<T>(this T[] data, int index, int length)
    {
        T[] result = new T[length];
        Array.Copy(data, index, result, 0, length);
        return result;
    }
}

public class Crypto
{
    private class EncodeParams
    {
        public byte[] IV;
        public byte[] Salt;
        public byte[] Key;
    }

    const int AES_KEY_SIZE = 32;
    const int AES_IV_SIZE = 16;

    static byte[] AES_PREFIX = { (byte)'S', (byte)'a', (byte)'l', (byte)'t', (byte)'e', (byte)'d', (byte)'_', (byte)'_' };

    public static string hash64(string data)
    {
        SHA1Managed hashString = new SHA1Managed();
        // The 20-byte digest always encodes to 28 Base64 characters.
        return Convert.ToBase64String(hashString.ComputeHash(Encoding.UTF8.GetBytes(data)));
    }

    public static string encode(string text, string key)
    {
        // A fresh salt on each call makes the same text and password encrypt differently every
        // time.
        byte[] salt = new byte[8];
        using (var rng = new RNGCryptoServiceProvider())
            rng.GetBytes(salt);
        EncodeParams encodeParams = deriveKey(key, salt);

        var aes = new AesManaged();
        aes.Mode = CipherMode.CBC;
        // Zero padding fills the last 16-byte block with zero bytes, so "abc" becomes one 16-byte
        // block and the packed data is 32 bytes.
        aes.Padding = PaddingMode.Zeros;
        aes.IV = encodeParams.IV;
        aes.Key = encodeParams.Key;
        byte[] textBytes = UTF8Encoding.UTF8.GetBytes(text);
        byte[] encrypted = aes.CreateEncryptor().TransformFinalBlock(textBytes, 0, textBytes.Length);

        byte[] data = ConcatArrays(AES_PREFIX, salt, encrypted);
        string encoded = Convert.ToBase64String(data);
        return encoded; 
    }

    static T[] ConcatArrays<T>(params T[][] list)
    {
        int length = 0;

        //calculate length 
        for (int i = 0; i < list.Length; ++i)
        {
            length += list[i].Length;
        }

        var result = new T[length];
        int offset = 0;
        for (int x = 0; x < list.Length; x++)
        {
            list[x].CopyTo(result, offset);
            offset += list[x].Length;
        }
        return result;
    }

    static EncodeParams deriveKey(string password, byte[] salt)
    {
        const int BYTE_ARRAY_SIZE = AES_KEY_SIZE + AES_IV_SIZE;
        byte[] hash = new byte[0];
        byte[] last = null;
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        UTF8Encoding utf8 = new UTF8Encoding();
        byte[] utf8pwd = utf8.GetBytes(password);

        byte[] toHash;

        byte[] passwordAndSalt = ConcatArrays(utf8pwd, salt);
        // Each round hashes the previous digest followed by password and salt; three 16-byte MD5
        // digests give exactly 48 bytes, split into key bytes 0-31 and IV bytes 32-47.
        while (hash.Length < BYTE_ARRAY_SIZE)
        {
            if (last == null)
                last = md5.ComputeHash(passwordAndSalt);
            else
            {
                toHash = ConcatArrays(last, passwordAndSalt);
                last = md5.ComputeHash(toHash);
            }

            hash = ConcatArrays(hash, last);
        }

        EncodeParams encodeParams = new EncodeParams();
        encodeParams.Salt = salt;
        encodeParams.IV = hash.SubArray(AES_KEY_SIZE, AES_IV_SIZE);
        encodeParams.Key = hash.SubArray(0, AES_KEY_SIZE);
        return encodeParams;
    }

    public static string decode(string ciphertext_str, string key)
    {
        byte[] ciphertext = Convert.FromBase64String(ciphertext_str);
        const int BLOCK_SIZE = AES_IV_SIZE;

        // Sixteen bytes or fewer hold at most the marker and salt with no ciphertext, so null is
        // returned.
        if (ciphertext.Length <= BLOCK_SIZE)
            return null;

        // The first 8 bytes are skipped without being checked; only the salt after them and the
        // ciphertext that follows are used.
        var salt = ciphertext.SubArray(8, 8);
        var encrypted = ciphertext.SubArray(BLOCK_SIZE, ciphertext.Length - BLOCK_SIZE);
        // CBC ciphertext must be whole 16-byte blocks; any other length returns null instead of
        // throwing.
        if (encrypted.Length % BLOCK_SIZE != 0)
            return null;

        EncodeParams encodeParams = deriveKey(key, salt);

        var aes = new AesManaged();
        aes.Mode = CipherMode.CBC;
        aes.Padding = PaddingMode.Zeros;
        aes.IV = encodeParams.IV;
        aes.Key = encodeParams.Key;
        var decrypted = aes.CreateDecryptor().TransformFinalBlock(encrypted, 0, encrypted.Length);
        // The padding zeros are stripped, so the text comes back as it was encoded; a wrong
        // password yields garbled text rather than an exception.
        var result = System.Text.Encoding.UTF8.GetString(decrypted).TrimEnd('\0'); 
        return result;
    }
}
