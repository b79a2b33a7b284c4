/*
 * Tree-view entry with ids and flags; each assigned unit is wrapped in a new GTUnitDto built from
 * it.
 */
namespace Shared.DB.DTO;

public class GTTreeViewUnitItemDto
{
	private GTUnitDto _unit;

	public long AncestorId
	{
		get;
		set;
	}

	public long IntId
	{
		get;
		set;
	}

	public bool IsVisible
	{
		get;
		set;
	}

	public bool Locked
	{
		get; set;
	}

	public GTUnitDto Unit
	{
		get => _unit;

		set => _unit = new GTUnitDto(value);
	}
}
