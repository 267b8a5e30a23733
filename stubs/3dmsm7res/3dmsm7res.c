/* Stand-in for the native save helper 3dmsm7res.dll, whose format is not known: it is not the
   real encoding. Both functions transform the buffer in place at the same length, keyed by
   method; SaveData_Decode undoes SaveData_Encode for the same method. */

static unsigned char key(int method, int i)
{
    return (unsigned char)(0x5A + method * 13 + i);
}

void SaveData_Encode(unsigned char *orgdata, int orgdatalen, int method)
{
    for (int i = 0; i < orgdatalen; i++)
        orgdata[i] += key(method, i);
}

void SaveData_Decode(unsigned char *orgdata, int orgdatalen, int method)
{
    for (int i = 0; i < orgdatalen; i++)
        orgdata[i] -= key(method, i);
}
