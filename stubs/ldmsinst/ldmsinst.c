/*
 * Stand-in for the native library ldmsinst.dll, which is Windows-only and not served anywhere:
 * Encrypt and Decrypt change a buffer of the given length in place, and Decrypt undoes Encrypt.
 * Each byte is mixed with a key byte that depends on its position, then shifted by it.
 * run.sh builds this into bin/libldmsinst.so, where Mono finds it for DllImport("ldmsinst.dll").
 */

static unsigned char key_byte(int position)
{
    return (unsigned char)(0xA5 + 31 * position);
}

void Encrypt(int length, unsigned char *data)
{
    for (int i = 0; i < length; i++)
        data[i] = (unsigned char)((data[i] ^ key_byte(i)) + i);
}

void Decrypt(int length, unsigned char *data)
{
    for (int i = 0; i < length; i++)
        data[i] = (unsigned char)((unsigned char)(data[i] - i) ^ key_byte(i));
}
