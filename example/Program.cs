using System;
using App.Resources;

// Prints one line per argument: an integer goes to CheckMarker, anything else to DecodeBase64.
foreach (string arg in args)
{
    try
    {
        Console.WriteLine(int.TryParse(arg, out int offset)
            ? AssemblyResources.CheckMarker(offset).ToString()
            : AssemblyResources.DecodeBase64(arg));
    }
    catch (FormatException ex)
    {
        Console.WriteLine(ex.Message);
    }
}
