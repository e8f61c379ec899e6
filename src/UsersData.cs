/*
 * ScriptableObject asset holding a serialized list of UserEntity records.
 */
using System.Collections.Generic;
using UnityEngine;
public class UsersData : ScriptableObject
{
    public List<UserEntity> list;
}
