// The customer apps the content server holds: the compiled customer's app (id 75, a city guide with the ObvaDex
// work-time module) and the demo apps of other customers' modules, each built from the engine's wire classes.
// The content a device gets depends on its language and on the roles of its signed-in account; its hash is the
// SHA-256 of that content, so it changes whenever the content does.
using System.Security.Cryptography;
using System.Text;
using MobileApp.DataObjects.App;
using MobileApp.DataObjects.DesignStyle;
using MobileApp.DataObjects.Helper;
using Newtonsoft.Json;

namespace TelmerixServer;

/// <summary>The app content as sent: the wire class plus the map routes ("rme") the engine reads with it.</summary>
public class AppContent : GetAppResponse
{
    [JsonProperty("rme")]
    public Dictionary<int, GetMapRouteResponse> RouteMapElements { get; set; } = new();
}

public class CustomerApp
{
    public int Id { get; init; }
    public string Name { get; init; }
    public int Version { get; init; } = 36;
    public bool IsDemo { get; init; }
    /// <summary>Demo apps reached with a user name and password instead of a pick from the list.</summary>
    public string DemoUser { get; init; }
    public string DemoPassword { get; init; }
    public List<(Page Page, string Role)> Pages { get; } = new();
    public List<NotificationCategory> Categories { get; } = new();
    public Dictionary<int, List<MapRoutePoint>> Routes { get; } = new();
    /// <summary>Latest build of the app on the stores (the version check).</summary>
    public string StoreVersion { get; set; } = "1.0.0";
}

public class CustomerApps
{
    public const int MainAppId = 75;
    public const string AdminRole = "admin", EmployeeRole = "employee", SupervisorRole = "supervisor", ProjectManagerRole = "projectmanager", TimeClockRole = "TimeClock";
    int nextId = 1000;

    public Dictionary<int, CustomerApp> Apps { get; } = new();

    public CustomerApps()
    {
        Add(MainApp());
        Add(MitaLixDemo());
        Add(ObdavioDemo());
        Add(PrinoVexDemo());
    }

    void Add(CustomerApp app) => Apps[app.Id] = app;

    /// <summary>
    /// The content for a device, as JSON: the pages its roles may see (a page with a role needs that role, or admin but for the
    /// time clock),
    /// links pointing at this server ({root}) and its media ({media}); the hash is that of the content in the language.
    /// </summary>
    public string Content(CustomerApp app, string language, ICollection<string> roles, string apiRoot, string mediaRoot, out string hash)
    {
        roles ??= Array.Empty<string>();
        var content = new AppContent
        {
            Id = app.Id, Name = app.Name, CustomApiLink = apiRoot, ITheatreApplicationId = app.Id, PackageName = "ch.telrevio.app" + app.Id, AndroidNotificationsCode = "push-" + app.Id,
            PushNotificationsActivated = true, NotificationByEmailEnabled = true, NotificationBySmsEnabled = true,
            FavoriteEnabled = true, CheckStoreForLatestVersion = true, RatingAlertFrequency = 5, NavigationType = 0, ShareLink = apiRoot, ShareText = app.Name,
            Languages = new List<string> { "fr-ch", "en-US", "de-ch" }, Roles = roles.ToList(), NotificationCategories = app.Categories, DesignStyle = Design()
        };
        // Menu pages in their order; the pages opened from other pages (placed from 90 on) apart.
        foreach (var (page, role) in app.Pages.Where(p => p.Role == null || roles.Contains(p.Role) || (roles.Contains(AdminRole) && p.Role != TimeClockRole)).OrderBy(p => p.Page.Position))
            (page.Position >= 90 ? content.LinkablePages : content.Pages).Add(page);
        foreach (var route in app.Routes)
            content.RouteMapElements[route.Key] = new GetMapRouteResponse { ElementId = route.Key, Points = route.Value };
        string Json() => JsonConvert.SerializeObject(content).Replace("{root}", apiRoot).Replace("{media}", mediaRoot);
        content.Hash = hash = Hash(Json() + language);
        return Json();
    }

    public static string Hash(string text) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();

    public IEnumerable<ElementBase> AllElements(CustomerApp app) => app.Pages.SelectMany(p => Flatten(p.Page.Element))
        .Concat(app.Pages.Select(p => p.Page).OfType<NewsPage>().SelectMany(p => p.News));

    static IEnumerable<ElementBase> Flatten(ElementBase element) =>
        element == null ? Enumerable.Empty<ElementBase>() : new[] { element }.Concat(element.Childs.SelectMany(Flatten));

    #region Building blocks

    /// <summary>The customer's design: the engine's defaults with titles and subtitles in lists and a coloured bar.</summary>
    static DesignStyle Design()
    {
        var padding = new DesignStylePadding { Left = 8, Right = 8, Top = 4, Bottom = 4 };
        var bar = new DesignStyleBar { TextColor = "#FFFFFF", BackgroundColor = "#644D52", StatusBarColor = "#4A3A3E" };
        var page = new DesignStylePage
        {
            Bar = bar, Background = new DesignStyleBackground { BackgroundColor = "#FFFFFF" }, Image = new DesignStyleImage { DisplayHeight = 0.33 },
            ImageGallery = new DesignStyleImageGallery { DisplayHeight = 0.5, PreviewBackgroundColor = "#000000", ThumbnailsPaneBackgroundColor = "#FFFFFF", ThumbnailsPaneHeight = 100 },
            Button = new DesignStyleButton { TextColor = "#FFFFFF", BackgroundColor = "#644D52", TextSize = "Default" },
            List = new DesignStyleList
            {
                RowHeight = 80, BackgroundColor = "#FFFFFF", ItemBackgroundColor = "#FFFFFF", SeparatorColor = "#DDDDDD", ItemThumbnailWidthRatio = 1.5, ItemTitleTextColor = "#000000",
                ItemTitleLineCount = 1, ItemSubtitleTextColor = "#666666", ItemSubtitleLineCount = 1, ItemPadding = padding, ItemThumbnailPadding = padding
            },
            Tile = new DesignStyleTile { ItemDisplayRatio = 1, ColumnCount = 2, BackgroundColor = "#FFFFFF", ItemBackgroundColor = "#644D52", ItemTitleTextColor = "#FFFFFF", ItemPadding = padding },
            Text = new DesignStyleText { TextColor = "#000000", BackgroundColor = "#00000000", TextSize = "Default" },
            News = new DesignStyleNews(), Web = new DesignStyleWeb(), Padding = padding, Map = new DesignStyleMap { DisplayHeight = 0.5, RouteColor = "#D0021B" },
            // The work-time module's colours: to do, done, overdone, locked, selected.
            FloatingView = new DesignStyleFloatingView
            {
                BackgroundColor = "#E0E0E0", TitleTextColor = "#4CAF50", SubtitleTextColor = "#F44336", OptionalTextColor = "#9E9E9E", BorderColor = "#2196F3",
                ThumbnailWidthRatio = 1, Padding = padding, ThumbnailPadding = padding
            }
        };
        return new DesignStyle
        {
            Version = 1, PageDefault = page, Bar = bar, MenuBanner = new DesignStyleMenuBanner(), MenuGrid = new DesignStyleMenuGrid { ColumnCount = 2, ItemPadding = padding },
            MenuList = new DesignStyleMenuList { RowHeight = 50, ItemPadding = padding, ItemThumbnailPadding = padding, ItemTextPadding = padding },
            MenuCommon = new DesignStyleMenuCommon
            {
                BackgroundColor = "#FFFFFF", ItemBackgroundColor = "#FFFFFF", ItemSelectedBackgroundColor = "#EEEEEE", ItemDisabledBackgroundColor = "#AAAAAA", ItemTitleTextColor = "#000000",
                ItemSubtitleTextColor = "#666666", ItemIconBackgroundColor = "#FFFFFF", ItemIconSelectedBackgroundColor = "#EEEEEE", ItemIconDisabledBackgroundColor = "#AAAAAA",
                ParametersIconPath = "data/tabIcons/books.png", AccountIconPath = "data/tabIcons/account.png", FavoritesIconPath = "data/tabIcons/favorites.png"
            }
        };
    }

    T El<T>(int type, string title, string subtitle = null, params string[] tags) where T : ElementBase, new() =>
        new T { Id = nextId++, Type = type, Title = title, Subtitle = subtitle, Tags = tags.ToList() };

    static T With<T>(T element, params ElementBase[] childs) where T : ElementBase
    {
        for (int i = 0; i < childs.Length; i++)
        {
            childs[i].ParentId = element.Id;
            childs[i].Position = i;
            element.Childs.Add(childs[i]);
        }
        return element;
    }

    static void AddPage(CustomerApp app, int id, string title, ElementBase element, int type = 2, string role = null, string icon = null) =>
        app.Pages.Add((new Page { Id = id, Title = title, Position = app.Pages.Count, Type = type, Element = element, TabIcon = icon }, role));

    ElementText Text(string title, string content, params string[] tags)
    {
        var text = El<ElementText>(2, title, null, tags);
        text.Content = content;
        return text;
    }

    ElementMapMark Poi(string title, float latitude, float longitude, string address = null)
    {
        var poi = El<ElementMapMark>(18, title, address);
        poi.Subtype = 2;
        poi.Latitude = latitude;
        poi.Longitude = longitude;
        poi.Address = address;
        return poi;
    }

    #endregion

    CustomerApp MainApp()
    {
        var app = new CustomerApp { Id = MainAppId, Name = "Sion city guide" };
        app.Categories.Add(new NotificationCategory { Id = 1, Name = "Events" });
        app.Categories.Add(new NotificationCategory { Id = 2, Name = "Roadworks" });
        app.Categories.Add(new NotificationCategory { Id = 3, Name = "Staff", IsPrivateCategory = true });

        var news = new NewsPage { Id = 1, Title = "News", Type = 1, Position = 0 };
        foreach (var (title, html, days) in new[] { ("Wine festival on the Planta", "<p>Tastings all weekend on the Place de la Planta.</p>", 2), ("Valère reopens", "<p>The basilica is open again after its restoration.</p>", -3) })
        {
            var item = El<ElementNews>(1, title, DateTime.Today.AddDays(days).ToString("dd.MM.yyyy"));
            item.HtmlContent = html;
            item.ThumbImage = "data/pictures/news" + item.Id + ".jpg";
            news.News.Add(item);
        }
        news.Element = El<ElementContainer>(11, "News");
        app.Pages.Add((news, null));

        var museum = Text("Museum of Art", "<p>Paintings of the Valais from the 18th century to today.</p>");
        museum.ThumbImage = "data/pictures/museum.jpg";
        var castle = Text("Tourbillon castle", "<p>Ruins of the bishops' castle above the old town.</p>");
        castle.ThumbImage = "data/pictures/castle.jpg";
        var tiles = With(El<ElementTile>(27, "Highlights"), Text("Old town", "<p>Walk the lanes of the old town.</p>"), Text("Vineyards", "<p>Terraces of the Rhône valley.</p>"));
        var carousel = El<ElementCarrousel>(7, "Pictures");
        foreach (var name in new[] { "valere", "planta", "rhone" })
        {
            var image = El<ElementImage>(3, name);
            image.Image = "data/pictures/" + name + ".jpg";
            carousel.Childs.Add(image);
        }
        var web = El<ElementUrl>(5, "Tourist office");
        web.Url = "{root}/web/tourism.html";
        var discover = With(El<ElementList>(8, "Discover"), museum, castle, tiles, carousel, web,
            Text("Opening hours", "<p>Museums are open Tuesday to Sunday, 11:00 - 18:00.</p>"));
        AddPage(app, 2, "Discover", discover);

        // Events the user may add to the device's calendar.
        var events = El<ElementList>(8, "Events");
        events.AddInCalendarEnabled = true;
        foreach (var (title, days, hour) in new[] { ("Wine festival", 2, 17), ("Organ concert at Valère", 9, 20) })
        {
            var item = Text(title, $"<p>{title}</p>");
            var start = DateTime.Today.AddDays(days).AddHours(hour);
            item.Subtitle = start.ToString("dd.MM.yyyy HH:mm");
            item.Dates.Add(new DateItem { StartDateTime = start.ToString("dd.MM.yyyy HH:mm:ss"), EndDateTime = start.AddHours(3).ToString("dd.MM.yyyy HH:mm:ss") });
            events.Childs.Add(item);
        }
        AddPage(app, 16, "Events", events);
        AddPage(app, 17, "Favorites", El<ElementContainer>(11, "Favorites"), 5);

        var map = El<ElementMap>(17, "City map");
        map.MapZoomLevel = 14;
        map.MapZoomEnabled = true;
        map.MapShowUserLocation = true;
        map.MapContentType = 3;
        With(map, Poi("Place de la Planta", 46.2331f, 7.3597f), Poi("Château de Valère", 46.2353f, 7.3625f), Poi("Tourist office", 0, 0, "Place de la Gare 1, 1950 Sion"));
        app.Routes[map.Id] = new() { new() { Latitude = 46.2276, Longitude = 7.3591 }, new() { Latitude = 46.2331, Longitude = 7.3597 }, new() { Latitude = 46.2353, Longitude = 7.3625 } };
        AddPage(app, 3, "Map", map);


        var audio = El<ElementAudio>(20, "Audio guide", "Old town walk");
        audio.Audio = "data/sounds/oldtown.wav";
        AddPage(app, 4, "Audio guide", With(El<ElementContainer>(11, "Audio guide"), Text("Old town walk", "<p>Twelve minutes through the old town.</p>"), audio));

        var form = El<ElementForm>(4, "Contact us");
        form.Email = "office@sion.example";
        form.EmailSubject = "Message from the app";
        form.ThanksMessage = "Thank you, your message was sent.";
        form.ObjectsList.Add(new FormObject { Email = "office@sion.example", Object = "Question" });
        form.ObjectsList.Add(new FormObject { Email = "roads@sion.example", Object = "Roadworks" });
        AddPage(app, 5, "Contact us", form);

        var idea = El<ElementForm>(4, "Idea box");
        idea.FormType = 1;
        idea.Email = "ideas@sion.example";
        idea.ThanksMessage = "Thank you for your idea.";
        AddPage(app, 6, "Idea box", idea);

        // The quiz as the engine reads it: intro, questions, default right and wrong answers, map, participation, sound.
        // A question: its text, its answers (each a text), right and wrong feedback, the next place to go.
        var quiz = El<ElementQuiz>(33, "City quiz");
        quiz.TriggeredManually = true;
        quiz.TriggeredByGps = true;
        quiz.CanRestart = true;
        var questions = El<ElementContainer>(11, "Questions");
        var quizMap = El<ElementMap>(17, "Quiz map");
        foreach (var (question, answers, correct, latitude, longitude) in new[] { ("Which river flows through Sion?", new[] { "The Rhône", "The Rhine" }, 0, 46.2331f, 7.3597f), ("How many hills does Sion have?", new[] { "One", "Two" }, 1, 46.2353f, 7.3625f) })
        {
            var quizQuestion = El<ElementQuizQuestion>(34, question);
            quizQuestion.Latitude = latitude;
            quizQuestion.Longitude = longitude;
            quizQuestion.DetectionRadius = 40;
            var answerList = El<ElementContainer>(11, "Answers");
            foreach (var answer in answers)
                answerList.Childs.Add(With(El<ElementQuizAnswer>(35, answer), Text(answer, answer)));
            quizQuestion.CorrectAnswerElement = answerList.Childs[correct].Id;
            With(quizQuestion, Text(question, $"<p>{question}</p>"), answerList, Text("Right", "<p>Well done.</p>"), Text("Wrong", "<p>Not quite.</p>"), El<ElementMap>(17, "Next place"));
            questions.Childs.Add(quizQuestion);
            quizMap.Childs.Add(Poi(question, latitude, longitude));
        }
        var participation = El<ElementForm>(4, "Take part in the draw");
        participation.FormType = 3;
        participation.Email = "quiz@sion.example";
        var sound = El<ElementAudio>(20, "Found");
        sound.Audio = "data/sounds/found.wav";
        With(quiz, Text("City quiz", "<p>Answer the questions around the old town.</p>"), questions, Text("Right", "<p>Right answer!</p>"), Text("Wrong", "<p>Wrong answer.</p>"),
            quizMap, With(El<ElementContainer>(11, "Draw", "Take part in the draw"), Text("Draw", "<p>Leave your address to win a dinner.</p>"), participation), sound);
        AddPage(app, 7, "Games", With(El<ElementList>(8, "Games"), quiz));

        // A scanned ticket opens the ticket check ({0}: the code, {1}: the account's e-mail); a link to a page is its id, negative.
        var ticket = El<ElementUrl>(5, "Ticket");
        ticket.Url = "{root}/web/ticket?code={0}&user={1}";
        var scanner = El<ElementBarcodeReader>(30, "Scan a ticket");
        scanner.BarcodePossibleFormats = "2048";
        scanner.LinkedPageId = -15;
        app.Pages.Add((new Page { Id = 15, Title = "Ticket", Position = 98, Type = 4, Element = ticket }, null));
        AddPage(app, 8, "Scanner", scanner);

        var login = El<ElementLogin>(23, "My account");
        login.UserRegistrationEnabled = true;
        login.RegistrationNameEnabled = true;
        login.RegistrationPhoneEnabled = true;
        login.GeneralConditionsLink = "{root}/web/conditions.html";
        AddPage(app, 9, "My account", With(El<ElementContainer>(11, "My account"), login));

        // The visitor's guides: the PDF guide, the same guide as a page of its own, and the augmented-reality view.
        var guide = El<ElementUrl>(5, "Visitor guide");
        guide.Url = "{media}/data/files/visitor-guide.pdf";
        app.Pages.Add((new Page { Id = 10, Title = "Visitor guide", Position = 96, Type = 8, Element = guide }, null));
        app.Pages.Add((new Page { Id = 11, Title = "AR view", Position = 97, Type = 6,
            Element = With(El<ElementList>(8, "Around you"), Poi("Place de la Planta", 46.2331f, 7.3597f), Poi("Château de Valère", 46.2353f, 7.3625f)) }, null));
        AddPage(app, 18, "Guides", With(El<ElementList>(8, "Guides"), Link("Visitor guide (PDF)", "{media}/data/files/visitor-guide.pdf"), Internal("The guide as a page", 10),
            Internal("Augmented reality", 11)));
        AddPage(app, 12, "Notifications", El<ElementContainer>(11, "Notifications"), 11);
        AddPage(app, 13, "Send a notification", El<ElementContainer>(11, "Send a notification"), 10, AdminRole);

        // The ObvaDex work-time module, for the customer's staff (EventDetail opens through "obvadex.event_detail").
        AddPage(app, 20, "Work time", El<ElementContainer>(11, "Work time", null, "obvadex.year_list"), role: EmployeeRole);
        // A day's page holds the scanner that reads the time clocks' codes.
        ElementBarcodeReader ClockScanner()
        {
            var reader = El<ElementBarcodeReader>(30, "Scan the time clock");
            reader.BarcodePossibleFormats = "2048";
            return reader;
        }
        AddPage(app, 21, "Today", With(El<ElementContainer>(11, "Today", null, "obvadex.today"), ClockScanner()), role: EmployeeRole);
        AddPage(app, 22, "Projects", El<ElementContainer>(11, "Projects", null, "obvadex.places"), role: EmployeeRole);
        AddPage(app, 23, "Validation", El<ElementContainer>(11, "Validation", null, "obvadex.validationsuperior"), role: SupervisorRole);
        AddPage(app, 24, "Project validation", El<ElementContainer>(11, "Project validation", null, "obvadex.validationprojectmanager"), role: ProjectManagerRole);
        AddPage(app, 25, "Furniture", El<ElementContainer>(11, "Furniture", null, "obvadex.furnitures"), role: EmployeeRole);
        // The time clock reads its pictures and texts by index: network on/off, synchronisation on/off, the text over the
        // QR code, logo, locked, unlocked, scan picture, the opening button, the unlock prompt and its refusal.
        var clock = El<ElementContainer>(11, "Time clock", null, "obvadex.timeclock", "obvadexinfo.visiblemenupages=26");
        ElementImage Picture(string name)
        {
            var picture = El<ElementImage>(3, name);
            picture.Image = $"data/pictures/timeclock/{name}.png";
            return picture;
        }
        With(clock, Picture("network-on"), Picture("network-off"), Picture("sync-on"), Picture("sync-off"), Text("Scan", "Scan this code with the app to clock in or out"),
            Picture("logo"), Picture("locked"), Picture("unlocked"), Picture("scan"), Text("Open", "Open the time clock"), Text("Unlock", "Password to unlock"), Text("Refused", "Wrong password"));
        AddPage(app, 26, "Time clock", clock, role: TimeClockRole);
        AddPage(app, 29, "Rejected days", El<ElementContainer>(11, "Rejected days", null, "obvadex.rejecteddays"), role: EmployeeRole);
        // The module's own pages, opened from the ones above by their tag.
        int linkable = 40;
        foreach (var (title, tag) in new[] { ("Event", "obvadex.event_detail"), ("Weeks", "obvadex.week_list"), ("Days", "obvadex.day_list"), ("Day", "obvadex.day_detail"),
            ("Employees", "obvadex.validation_employee_list"), ("Days to validate", "obvadex.validation_day_list"), ("Projects to validate", "obvadex.validation_project_list"),
            ("Project map", "obvadex.map"), ("Photos", "obvadex.photo_grid"), ("Project furniture", "obvadex.furnituresbyproject"), ("New furniture", "obvadex.furnituresnew"),
            ("New project", "obvadex.createnewproject") })
            app.Pages.Add((new Page { Id = linkable++, Title = title, Position = 100 + linkable, Type = 4,
                Element = tag == "obvadex.day_detail" ? With(El<ElementContainer>(11, title, null, tag), ClockScanner()) : El<ElementContainer>(11, title, null, tag) }, EmployeeRole));
        app.Pages.Add((new Page { Id = linkable, Title = "Project time clock", Position = 100 + linkable, Type = 4,
            Element = With(El<ElementContainer>(11, "Project time clock", null, "obvadex.timeclockprojectmanager"), Text("Scan", "Scan this code to clock in on the project")) }, ProjectManagerRole));
        // The module's icons, by index (state pictograms, timer, travel, delete …).
        var icons = El<ElementImageGallery>(16, "Icons", null, "obvadex.pictures");
        for (int i = 0; i < 50; i++)
        {
            var icon = El<ElementImage>(3, "icon" + i);
            icon.Image = $"data/pictures/obvadex/icon{i}.png";
            icons.Childs.Add(icon);
        }
        app.Pages.Add((new Page { Id = 28, Title = "Icons", Position = 100, Type = 4, Element = icons }, EmployeeRole));

        // The old-town walk follows the device's position (tag "gpsmanager"): coming within a place's radius opens its page.
        ElementContainer Place(string title, string content, float latitude, float longitude)
        {
            var place = With(El<ElementContainer>(11, title), Text(title, content));
            place.Latitude = latitude;
            place.Longitude = longitude;
            place.DetectionRadius = 40;
            return place;
        }
        AddPage(app, 19, "Old town walk", With(El<ElementContainer>(11, "Old town walk", null, "gpsmanager"), Text("Old town walk", "<p>Each place opens when you reach it.</p>"),
            Place("Place de la Planta", "<p>The town's main square, under its plane trees.</p>", 46.2331f, 7.3597f),
            Place("Château de Valère", "<p>The basilica on the hill of Valère.</p>", 46.2353f, 7.3625f)));
        return app;
    }

    ElementLink Link(string title, string url)
    {
        var link = El<ElementLink>(6, title);
        link.Url = url;
        link.DisplayText = title;
        return link;
    }

    CustomerApp MitaLixDemo()
    {
        var app = new CustomerApp { Id = 51, Name = "MitaLix audio trails", IsDemo = true };
        var concept = With(El<ElementContainer>(11, "Concept"), Text("The concept", "<p>Walk the trail, the guide speaks when you reach each point.</p>"));
        AddPage(app, 512, "Concept", concept);
        // The trail picker: one link per trail page; a trail holds four themes (wine, nature, culture, description) of
        // places to walk to, the nearest opening with its audio commentary, then its starting point. A place is the
        // commentary itself, at its coordinates: the module opens it as a page of its own.
        var trails = El<ElementList>(8, "Trails", null, "mitalix.tracks");
        int trailPage = 514;
        foreach (var (trail, latitude, longitude) in new[] { ("Vineyard trail", 46.2370f, 7.3320f), ("Rhône trail", 46.2250f, 7.3650f) })
        {
            ElementAudio Commentary(string title, string sound, float placeLatitude)
            {
                var commentary = El<ElementAudio>(20, title);
                commentary.Audio = $"data/sounds/{trail.Split(' ')[0].ToLowerInvariant()}-{sound}.wav";
                (commentary.Latitude, commentary.Longitude) = (placeLatitude, longitude);
                return commentary;
            }
            ElementContainer Theme(string theme, float dLat) => With(El<ElementContainer>(11, theme), Commentary($"{theme} stop", theme.ToLowerInvariant(), latitude + dLat));
            var page = With(El<ElementContainer>(11, trail), Theme("Wine", 0.001f), Theme("Nature", 0.002f), Theme("Culture", 0.003f), Theme("Description", 0.004f),
                With(El<ElementContainer>(11, "Start"), Commentary("Start of the " + trail, "start", latitude)));
            app.Pages.Add((new Page { Id = trailPage, Title = trail, Position = 90 + trailPage, Type = 4, Element = page }, null));
            trails.Childs.Add(Internal(trail, trailPage++));
        }
        var track = trails;
        AddPage(app, 513, "Trails", track);
        var start = El<ElementContainer>(11, "MitaLix", null, "menu.startmenu", "mitalix.main");
        With(start, Internal("Discover the concept", 512), Internal("Choose a trail", 513));
        AddPage(app, 511, "Start", start);
        return app;
    }

    ElementInternalLink Internal(string text, int pageId)
    {
        var link = El<ElementInternalLink>(22, text);
        link.LinkedPageId = -pageId;
        link.DisplayText = text;
        return link;
    }

    CustomerApp ObdavioDemo()
    {
        // The accident report of the Obdavio module opens only in the customer's first library (content id 2).
        var app = new CustomerApp { Id = 2, Name = "Obdavio fleet", IsDemo = true };
        var accident = El<ElementForm>(4, "Accident report", null, "accident");
        accident.Email = "claims@obdavio.example";
        accident.EmailSubject = "Accident report";
        accident.ThanksMessage = "Thank you, your accident report was sent.";
        AddPage(app, 21, "Accident", accident);
        return app;
    }

    CustomerApp PrinoVexDemo()
    {
        // Reached with the demo account of the demo page (no pick from the list).
        var app = new CustomerApp { Id = 1077, Name = "PrinoVex bookings", IsDemo = true, DemoUser = "prinovex", DemoPassword = "demo" };
        AddPage(app, 771, "Check in", El<ElementContainer>(11, "Check in", null, "prinovex.scanid"));
        var login = El<ElementLogin>(23, "My account");
        login.UserRegistrationEnabled = true;
        AddPage(app, 773, "My account", With(El<ElementContainer>(11, "My account"), login));
        var booking = El<ElementUrl>(5, "New booking", null, "prinovex.newbooking");
        booking.Url = "{root}/web/booking.html";
        AddPage(app, 772, "Booking", booking, 4);
        return app;
    }
}
