using System;
using System.Collections.Generic;
using System.IO;
using zws7;

// Reads one entry of the archive, lists what it unpacks to and, given an entry index and a file,
// replaces that entry and writes the package to <entry number>.bin.
if (args.Length < 2)
{
    Console.WriteLine("usage: <game folder> <entry number> [game type] [entry index] [replacement file]");
    return 1;
}
int entry = int.Parse(args[1]);
ResForm.gameType = args.Length > 2 ? int.Parse(args[2]) : 0;
byte[] bytes = ResUtils.readPartByIdxIndex(entry + "_" + ResUtils.getBinIndex(entry), args[0]);
int zipType = 0;
List<ResInfo> pks = ResUtils.UncompressPackage(bytes, ref zipType);
Console.WriteLine("zipType " + zipType);
for (int i = 0; i < pks.Count; i++)
{
    Console.WriteLine(i + " " + ResUtils.checkFileType(pks[i].data) + " " + pks[i].size + " " + pks[i].isZip);
}
if (args.Length > 4)
{
    int index = int.Parse(args[3]);
    ResUtils.compressPackage(ref bytes, File.ReadAllBytes(args[4]), pks[index].isZip, index);
    File.WriteAllBytes(entry + ".bin", bytes);
}
return 0;
