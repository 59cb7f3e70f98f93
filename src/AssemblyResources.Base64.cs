/*
 * Decodes a Base64 string to bytes and reads them as UTF-16 little-endian text.
 */
#pragma warning disable 1591
namespace App.Resources {
    internal partial class AssemblyResources {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static string DecodeBase64(object encoded) {
            // A non-string argument fails the cast; malformed Base64 throws FormatException.
            byte[] bytes = System.Convert.FromBase64String((string)encoded);
            return System.Text.Encoding.Unicode.GetString(bytes, 0, bytes.Length);
        }
    }
}
