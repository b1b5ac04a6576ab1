/*
 * Base model holding a list of AuthenticationMethod values and a MessageModel; the list has no
 * initialiser, so it stays null until set.
 */
using System.Collections.Generic;
using QuaroNo.Models;
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Authentication.Enums
{
    public class AuthenticationModelBase : ModelBase
    {
        public List<AuthenticationMethod> AuthenticationMethods { get; set; }

        public MessageModel Message { get; set; }
    }
}
