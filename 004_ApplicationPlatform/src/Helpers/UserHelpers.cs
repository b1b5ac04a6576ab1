/*
 * Validates an email, a name and a password, each returning (true, null) on success or (false,
 * Spanish message) for the first rule broken. The checks run in order, so the message reflects the
 * earliest failure, and over-long emails never reach the regex.
 */
using System;
using System.Text.RegularExpressions;

namespace Application.Platform.Helpers
{
    public static class UserHelpers
    {
        public static (bool, string) CheckValidEmail(string email)
        {
            if (string.IsNullOrEmpty(email))
            {
                return (false, "El correo es requerido");
            }

            // Only the space character is rejected here; tabs and other whitespace pass this
            // check.
            if (email.Contains(" "))
            {
                return (false, "El correo no puede contener espacios en blanco");
            }

            if (email.Length > 50)
            {
                return (false, "El correo puede contener hasta 50 caracteres");
            }

            var emailRegex = new Regex(@"\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*");

            if (!emailRegex.IsMatch(email))
            {
                return (false, "El correo no es válido");
            }

            if (email.EndsWith("."))
            {
                return (false, "El correo no es válido");
            }

            return (true, null);
        }

        public static (bool, string) CheckValidName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return (false, "El nombre es requerido");
            }

            // Only two spaces in a row are rejected, so single spaces between or around words
            // pass.
            if (name.Contains("  "))
            {
                return (false, "El nombre no contiene espacios en blanco no permitidos");
            }

            if (name.Length > 50)
            {
                return (false, "El nombre puede contener hasta 50 caracteres");
            }

            return (true, null);
        }

        public static (bool, string) CheckValidPassword(string password)
        {
            if (string.IsNullOrEmpty(password))
            {
                return (false, "La contraseña es requerida");
            }
            // Length counts UTF-16 chars and the range is inclusive, so 6 and 30 pass while 5 and
            // 31 fail.
            if (password.Length < 6 || (password.Length > 30))
            {
                return (false, "La contraseña debe contener entre 6 y 30 caracteres");
            }

            return (true, null);
        }
    }
}
