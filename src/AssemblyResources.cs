/*
 * Checks whether a byte in the assembly's own file on disk equals 128, using a position taken from
 * an encrypted table embedded in that assembly. On the first call it decrypts a manifest resource
 * with AES-CBC into one static cache and reads the raw assembly file into a second one. Each call
 * then reads a four-byte index at the given offset in the decrypted table and tests the file byte
 * at that index. Any out-of-range read yields false.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

namespace App.Resources
{
    internal partial class AssemblyResources
    {
        /// <summary>
        /// Returns false rather than throwing when the offset or the stored index falls outside its
        /// array.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool CheckMarker(int offset)
        {
            // Decryption repeats on every call while the result is empty.
            if (decryptedData.Length == 0)
            {
                Assembly assembly = typeof(AssemblyResources).Assembly;
                BinaryReader reader = new BinaryReader(assembly.GetManifestResourceStream("41c6177e-1ffc-472c-a8d7-b5fd5d17edba"));
                reader.BaseStream.Position = 0L;
                // The int cast limits this to resources under 2 GB.
                byte[] encrypted = reader.ReadBytes((int)reader.BaseStream.Length);

                // Replace with the actual key material.
                byte[] key = new byte[32];
                byte[] iv = new byte[16];

                byte[] publicKeyToken = assembly.GetName().GetPublicKeyToken();
                if (publicKeyToken != null && publicKeyToken.Length != 0)
                {
                    // The eight token bytes go to the odd IV positions 1 to 15, and the even ones
                    // stay zero; an assembly without a strong name keeps its IV unchanged.
                    iv[1] = publicKeyToken[0];
                    iv[3] = publicKeyToken[1];
                    iv[5] = publicKeyToken[2];
                    iv[7] = publicKeyToken[3];
                    iv[9] = publicKeyToken[4];
                    iv[11] = publicKeyToken[5];
                    iv[13] = publicKeyToken[6];
                    iv[15] = publicKeyToken[7];
                }

                SymmetricAlgorithm algorithm = CreateSymmetricAlgorithm();
                algorithm.Mode = CipherMode.CBC;
                // A 32-byte key selects AES-256, and the 16-byte IV matches the AES block size.
                ICryptoTransform decryptor = algorithm.CreateDecryptor(key, iv);
                MemoryStream memoryStream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Write);
                cryptoStream.Write(encrypted, 0, encrypted.Length);
                // This strips the default PKCS7 padding and throws a CryptographicException if the
                // padding is invalid.
                cryptoStream.FlushFinalBlock();
                decryptedData = memoryStream.ToArray();
                memoryStream.Close();
                cryptoStream.Close();
                reader.Close();
            }

            if (assemblyFileBytes.Length == 0)
            {
                // Location is empty for an assembly loaded from bytes, and ReadAllBytes then
                // throws.
                assemblyFileBytes = ReadFileBytes(ResolveAssemblyPath(typeof(AssemblyResources).Assembly));
            }

            int index = 0;
            try
            {
                // If offset is out of range, the empty catch leaves index at 0. BitConverter uses
                // machine byte order, so on little-endian bytes 10 00 00 00 give index 16.
                byte[] indexBytes = new byte[] { decryptedData[offset], decryptedData[offset + 1], decryptedData[offset + 2], decryptedData[offset + 3] };
                index = BitConverter.ToInt32(indexBytes, 0);
            }
            catch
            {
            }

            try
            {
                // Reading a negative or too-large index throws, which is caught and falls through
                // to false; with index 16, file byte 16 is compared to 128.
                if (assemblyFileBytes[index] == 128)
                {
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }

        // Both start empty, which CheckMarker reads as "not loaded yet".
        private static byte[] decryptedData = new byte[0];
        private static byte[] assemblyFileBytes = new byte[0];

        private static SymmetricAlgorithm CreateSymmetricAlgorithm()
        {
            return Aes.Create();
        }

        private static byte[] ReadFileBytes(string path)
        {
            return File.ReadAllBytes(path);
        }

        private static string ResolveAssemblyPath(Assembly assembly)
        {
            return assembly.Location;
        }
    }
}
