// Stand-in for the BlowFish cipher class: Blowfish in CBC mode with zero padding (the section files' format), by BouncyCastle
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Parameters;

public class BlowFish
{
    readonly byte[] key;

    public BlowFish(byte[] key)
    {
        this.key = key;
    }

    public byte[] IV { get; set; }

    // The input is whole 8-byte blocks; the zero padding stays on the output.
    public byte[] Decrypt_CBC(byte[] data)
    {
        CbcBlockCipher cbc = new CbcBlockCipher(new BlowfishEngine());
        cbc.Init(false, new ParametersWithIV(new KeyParameter(key), IV));
        byte[] output = new byte[data.Length];
        for (int i = 0; i < data.Length; i += cbc.GetBlockSize()) cbc.ProcessBlock(data, i, output, i);
        return output;
    }
}
