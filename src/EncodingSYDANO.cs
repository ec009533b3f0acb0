/*
 * Encrypt and Decrypt are inverses over one byte layout: 12 bytes of nonce, 16 bytes of tag, then
 * ciphertext exactly as long as the UTF-8 plaintext.
 */
using System;
using System.Security.Cryptography;
using System.Text;

// AES-GCM with a key hashed from the given string; output is Base64(nonce | tag | cipher).
// Decrypting with another key throws (CryptographicException).
public static class EncodingSYDANO
{
    private const int NONCE_SIZE = 12;
    private const int TAG_SIZE   = 16;

    public static string Encrypt(string text, string key)
    {
        byte[] plain  = Encoding.UTF8.GetBytes(text);
        byte[] result = new byte[NONCE_SIZE + TAG_SIZE + plain.Length];
        Span<byte> nonce = result.AsSpan(0, NONCE_SIZE);
        // A fresh random nonce on each call means the same text and key encrypt to a different
        // string every time.
        RandomNumberGenerator.Fill(nonce);

        using (AesGcm aes = new AesGcm(KeyBytes(key), TAG_SIZE))
            aes.Encrypt(nonce, plain, result.AsSpan(NONCE_SIZE + TAG_SIZE), result.AsSpan(NONCE_SIZE, TAG_SIZE));

        return Convert.ToBase64String(result);
    }

    public static string Decrypt(string text, string key)
    {
        byte[] data  = Convert.FromBase64String(text);
        // If the decoded input is shorter than 28 bytes, this length is negative and the
        // allocation throws before any decryption.
        byte[] plain = new byte[data.Length - NONCE_SIZE - TAG_SIZE];

        using (AesGcm aes = new AesGcm(KeyBytes(key), TAG_SIZE))
            aes.Decrypt(data.AsSpan(0, NONCE_SIZE), data.AsSpan(NONCE_SIZE + TAG_SIZE), data.AsSpan(NONCE_SIZE, TAG_SIZE), plain);

        return Encoding.UTF8.GetString(plain);
    }

    private static byte[] KeyBytes(string key)
    {
        // SHA-256 turns a key string of any length into the 32 bytes of an AES-256 key.
        return SHA256.HashData(Encoding.UTF8.GetBytes(key));
    }
}
