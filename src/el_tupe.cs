/// <summary>
/// Part kinds set through Tupe: knife specweapon, blade medweapon, others block.
/// </summary>
public enum el_tupe {
	block,
	medweapon,
	specweapon
}
