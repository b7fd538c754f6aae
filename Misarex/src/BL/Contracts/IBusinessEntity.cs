namespace Misarex.BL.Contracts
{
    /// <summary>
    /// Every stored entity has an integer key; the generic data layer reads and sets it.
    /// </summary>
    public interface IBusinessEntity
    {
        int ID { get; set; }
    }
}
