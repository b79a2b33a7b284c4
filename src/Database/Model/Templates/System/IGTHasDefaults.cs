/*
 * Lets an entity reset itself, with SetToDefault returning the covariant class type I.
 */
namespace Database.Model.Templates.System;

public interface IGTHasDefaults<out I> where I : class, IGTHasIdentifier
{
	I SetToDefault();
}
