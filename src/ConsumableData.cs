/// <summary>
/// Serializable pair of an item name and its quantity.
/// </summary>
[System.Serializable()]
public class ConsumableData
{
	public string name;
	public int quantity;
	public ConsumableData(string name, int quantity)
	{
		this.name = name;
		this.quantity = quantity;
	}
}
