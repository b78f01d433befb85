/*
 * Thrown by the CallRemoteMethod overloads when the server answers 403 Forbidden.
 */
using System;

namespace DORLERIO.eForm.NetUtility.Etc
{
    public class LogonExpireException : Exception
    {
    }
}
