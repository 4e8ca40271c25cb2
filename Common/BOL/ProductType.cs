namespace renrelio.vbecs.BOL
{
    /// <summary>
    /// The type of a blood product.
    /// </summary>
    public class ProductType
    {
        public string ProductTypeCode { get; set; }
        public string ProductTypeText { get; set; }
    }
}
