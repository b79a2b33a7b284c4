/*
 * Gives an entity a single read-write long Id.
 */
namespace Database.Model.Templates.System;

public interface IGTHasIdentifier
{
	long Id
	{
		get;
		set;
	}
}
