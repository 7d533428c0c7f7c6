namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// A delegate that provides encryption/decryption of data buffers.
    /// </summary>
    /// <param name="encrypt">
    /// Should true if the data is to be encrypted and false if data is to be decrypted.
    /// </param>
    /// <param name="data">
    /// The input data buffer.
    /// </param>
    /// <returns>The encrypted or decrypted buffer, or null on failure.</returns>
    public delegate byte[] BufferEncrypter(bool encrypt, byte[] data);
}
