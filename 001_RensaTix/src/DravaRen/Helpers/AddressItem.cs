namespace DravaRen.Helpers
{
    /// <summary>
    /// One road address with its postal code, as AddressToolkit reads it from the address service.
    /// </summary>
    public class AddressItem
    {
        public AddressItem(string address, string zipCode)
        {
            Address = address;
            ZipCode = zipCode;
        }

        public string Address { get; set; }
        public string ZipCode { get; set; }
    }
}
