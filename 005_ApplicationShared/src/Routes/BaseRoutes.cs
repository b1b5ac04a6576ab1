/*
 * Shared operation-name constants. nameof makes each value equal its identifier, so renaming a
 * constant also changes its string.
 */
namespace Application.Shared.Routes
{
    public static class BaseRoutes
    {
        public const string Create = nameof(Create);
        public const string DeleteById = nameof(DeleteById);
        public const string GetById = nameof(GetById);
        public const string Update = nameof(Update);
        public const string GetAll = nameof(GetAll);
    }
}
