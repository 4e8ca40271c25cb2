namespace renrelio.vbecs.BOL
{
    /// <summary>
    /// Barcode symbology of a unit label.
    /// </summary>
    public enum BarcodeType
    {
        CODABAR,
        ISBT128
    }
}
