namespace Re3ayaApp.Classes
{
    /// <summary>
    /// The roles that NotificationManager looks users up by (sp_GetRoleTypeUserListByRoleName).
    /// </summary>
    public enum UserRoleName
    {
        SystemAdministrator = 1,
        MinistryAdministrator = 2,
        HospitalManager = 3,
        ICUManager = 4,
        ICUDoctor = 5,
        ERManager = 6,
        ERDoctor = 7,
        HospitalReception = 8
    }
}
