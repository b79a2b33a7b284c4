/*
 * Values start at zero in order, from Computer 0 to AuthProvider 3.
 */
namespace Shared.DB.Enums {

    public enum GTAccessType {
        Computer,
        User,
        Ldap,
        AuthProvider,

    }
}
