/// <summary>
/// Serializable record of a user name and a key name, held in UsersData lists.
/// </summary>
[System.Serializable]
public class UserEntity 
{
    public string userName;
    public string userKeyName;
}
