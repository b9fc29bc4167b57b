namespace MeldaRa
{
	/// <summary>
	/// The buff categories; each name is the category's key (Category.Key, Buff.Category).
	/// </summary>
	public enum TCategory
	{
		ct_mental = 0,
		ct_physical = 1,
		ct_social = 2,
		ct_attitude = 3,
		ct_lifestyle = 4,
	}
}
