/*
 * An enum with the single member Last, whose value is 0.
 */
namespace Shared.DB.Enums {
    public enum GTUnitTyp {
        Last,
    }
}
