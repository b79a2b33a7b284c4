/*
 * Holds the current user entity, customizations and rights. CurrentUser stays null until it is
 * set, and the rights object receives this context when created.
 */
using Shared.AppStatus;
using Shared.DApp;
using Shared.DApp.Generic;
using Shared.DB.DTO;
using Shared.DB.Model;

namespace GARDENOR.ValidationContext;

public class GTUserContext
{
    private readonly GTUserCustomizations _userCustomization;

    public GTShadowCustomUserEntity CurrentUser { get; set; }

    public GTUserCustomizations UserCustomization => _userCustomization;
    public GTUserRights UserRights { get; private set; }

    public GTUserContext()
    {
        _userCustomization = new GTUserCustomizations();
        UserRights = new GTUserRights(this);
    }
}
