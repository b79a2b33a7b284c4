/*
 * An empty interface that declares no members, so any type can implement it as a plain marker.
 */
namespace Database.Model.Templates.System;

public interface IGTStorage;
