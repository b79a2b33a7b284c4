/*
 * Pairs an optional standard system-env reference with its long key, SystemEnvId.
 */
namespace Database.Model.Templates.System;

public interface IGTHasStandardSystemEnvs
{
	IGTStandardSystemEnvs? StandardSystemEnvs { get; set; }

	long SystemEnvId { get; set; }
}
