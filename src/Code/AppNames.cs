/*
 * Holds the display names of the setup program's components as static strings. The static
 * constructor fills them once, in Russian or in English depending on SetupUtils.UseRussian.
 */
namespace Scada.Setup.Code
{
    public static class AppNames
    {
        /// <summary>
        /// Runs before any property is first read, so no name is ever null when accessed. The
        /// language is fixed at that point, and because the setters are private, later changes to
        /// UseRussian are not picked up.
        /// </summary>
        static AppNames()
        {
            SetDefaultNames();
        }

        public static string Server { get; private set; }
        public static string Comm { get; private set; }
        public static string Web { get; private set; }
        public static string Agent { get; private set; }
        public static string Admin { get; private set; }
        public static string SchemeEditor { get; private set; }
        public static string TableEditor { get; private set; }
        
        /// <summary>
        /// Both branches assign all seven properties.
        /// </summary>
        private static void SetDefaultNames()
        {
            if (SetupUtils.UseRussian)
            {
                Server = "Сервер";
                Comm = "Коммуникатор";
                Web = "Вебстанция";
                Agent = "Агент";
                Admin = "Администратор";
                SchemeEditor = "Редактор схем";
                TableEditor = "Редактор таблиц";
            }
            else
            {
                Server = "Server";
                Comm = "Communicator";
                Web = "Webstation";
                Agent = "Agent";
                Admin = "Administrator";
                SchemeEditor = "Scheme Editor";
                TableEditor = "Table Editor";
            }
        }
    }
}
