/*
 * Encrypts and decrypts with Rijndael, using a key and vector kept in static fields, and converts
 * text through UTF-8 and Base64. The string overloads call Prepare, then the byte overloads, which
 * build a new transform on each call and write the bytes through a CryptoStream into memory. Every
 * instance shares the key and vector bytes, but each instance has its own provider and transforms.
 */
using System.Text;
using System;
using System.Security.Cryptography;
using System.IO;

public class StringCipher : IDisposable
{
    readonly string k_keySource = "YOUR_ENCRYPTION_KEY_PLACEHOLDER_32CHARS";
    readonly string k_vectorSource = "YOUR_IV_PLACEHOLDER_";

    /// <summary>
    /// Static, so whichever instance runs Prepare sets these for all instances.
    /// </summary>
    private static byte[] key;
    private static byte[] vector;

    private ICryptoTransform encryptor, decryptor;
    private UTF8Encoding encoder;
    private RijndaelManaged provider;

    public StringCipher()
    {
    }

    static StringCipher instance = null;
    /// <summary>
    /// Built on first read, then reused.
    /// </summary>
    public static StringCipher Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new StringCipher();
            }

            return instance;
        }
    }

    /// <summary>
    /// Makes a new provider on each call; the key is the first 32 characters of its source, so a
    /// shorter source makes Substring throw.
    /// </summary>
    public void Prepare()
    {
        provider = new RijndaelManaged();
        encoder = new UTF8Encoding();

        string key = k_keySource;
        key = key.Substring(0, 32);
        string vector = k_vectorSource;
        vector = key.Substring(0, 16);

        // 32 ASCII bytes give a 256-bit key.
        StringCipher.key = System.Text.Encoding.ASCII.GetBytes(key);
        StringCipher.vector = System.Text.Encoding.ASCII.GetBytes(vector);
    }

    public void Dispose()
    {
        if (this.encryptor != null)
        {
            this.encryptor.Dispose();
        }
        if (this.decryptor != null)
        {
            this.decryptor.Dispose();
        }
        GC.SuppressFinalize(this);
    }

    public string Encrypt(string unencrypted)
    {
        Prepare();
        return Convert.ToBase64String(Encrypt(encoder.GetBytes(unencrypted)));
    }

    public string Decrypt(string encrypted)
    {
        Prepare();
        return encoder.GetString(Decrypt(Convert.FromBase64String(encrypted)));
    }

    public byte[] Encrypt(byte[] buffer)
    {
        // Only the static fields are checked, so this instance must already have its provider.
        if(key == null || vector == null)
        {
            Prepare();
        }

        // The old encryptor is disposed before it is replaced.
        if (encryptor != null)
        {
            encryptor.Dispose();
        }

        this.encryptor = this.provider.CreateEncryptor(StringCipher.key, StringCipher.vector);
        return f_Transform(buffer, this.encryptor);
    }

    public byte[] Decrypt(byte[] buffer)
    {
        if(key == null || vector == null)
        {
            Prepare();
        }

        if (decryptor != null)
        {
            decryptor.Dispose();
        }

        this.decryptor = this.provider.CreateDecryptor(StringCipher.key, StringCipher.vector);
        return f_Transform(buffer, this.decryptor);
    }

    /// <summary>
    /// Closing the CryptoStream flushes the final padded block, so ToArray runs after the using
    /// block.
    /// </summary>
    protected byte[] f_Transform(byte[] buffer, ICryptoTransform transform)
    {
        MemoryStream stream = new MemoryStream();
        using (CryptoStream cs = new CryptoStream(stream, transform, CryptoStreamMode.Write))
        {
            cs.Write(buffer, 0, buffer.Length);
            this.provider.Clear();
            cs.Close();
        }
        return stream.ToArray();
    }
}
