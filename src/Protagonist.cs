/// <summary>
/// The first three match the hero indexes 0 to 2 of selectedChar.
/// </summary>
public enum Protagonist {
	Dragoon,
	Pimm,
	Marcus,
	DragoonLocked,
	PimmLocked,
	MarcusLocked
}
