/*
 * Works the panel app through PanelFixture's Run and RunSignedIn, which return the whole printed
 * transcript as one string. After and AfterLast cut that transcript at the first or last echo of a
 * command, so each assertion reads the page that command produced. Several tests set up state
 * first through Xamarin.Essentials SecureStorage, where the app keeps the server port, the login
 * and the JWT token. They read that state back afterwards to check what logging in or out left
 * behind. The requests, panels and texts asserted are those the server returns for the login
 * ivanov.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using MobileApp.Helpers;
using Xamarin.Essentials;
using Xunit;
using static Panel.Tests.PanelFixture;

namespace Panel.Tests
{
    /// <summary>
    /// The jobs PAN-1 … PAN-12 as an engineer does them: the app from the host's first page, its screen worked by
    /// commands, against the stand-in server (ivanov's requests 1001 on panel 1024 due today, 1002 in progress and 1003
    /// later, both on panel 2048).
    /// </summary>
    public class JobTests
    {
        [Fact]
        public void PAN_1_The_server_address_entered_in_the_settings_is_the_one_the_log_in_calls()
        {
            // With port 1 stored and no token, the app opens on log-in and its first attempt
            // fails; "answer OK" closes that alert before the settings page opens.
            SecureStorage.SetAsync(AppConstants.ServerPort, "1").Wait();
            SecureStorage.Remove(AppConstants.JwtTokenSecureKey);

            // Settings inputs 2 and 4 take host and port; the same three log-in commands are then
            // replayed.
            var screen = Run(LogIn[0], LogIn[1], LogIn[2], "answer OK", "tap НАСТРОЙКИ", "type 2 127.0.0.1", "type 4 " + Port, "tap Сохранить",
                LogIn[0], LogIn[1], LogIn[2]);

            // After finds the first, refused attempt; AfterLast finds the second, which reaches
            // the three requests.
            Assert.Contains("Неверный логин или пароль", After(screen, "tap Войти"));
            Assert.Equal(Port.ToString(), SecureStorage.GetAsync(AppConstants.ServerPort).Result);
            Assert.Contains("== ЗАЯВКИ - 3 ==", AfterLast(screen, "tap Войти"));
        }

        [Fact]
        public void PAN_2_Logging_in_opens_my_requests_and_keeps_the_login_and_the_token()
        {
            var screen = RunSignedIn();

            Assert.Contains("== ЗАЯВКИ - 3 ==", After(screen, "tap Войти"));
            Assert.Equal("ivanov", SecureStorage.GetAsync(AppConstants.UserLoginKey).Result);
            // A JWT has three dot-separated parts (header, payload, signature), so a count of 3
            // checks that a token of that form was stored.
            Assert.Equal(3, SecureStorage.GetAsync(AppConstants.JwtTokenSecureKey).Result.Split('.').Length);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void PAN_3_A_stored_login_resumes_only_while_the_server_accepts_its_token(bool signedInBefore)
        {
            // Either a real log-in stores a token the server issued, or one is built by hand with
            // an expiry one hour ahead but a signature the server never made; only the first may
            // resume.
            if (signedInBefore)
                RunSignedIn();
            else
                SecureStorage.SetAsync(AppConstants.JwtTokenSecureKey, Jwt("{\"alg\":\"HS256\"}") + "." + Jwt("{\"sub\":\"ivanov\",\"exp\":"
                    + DateTimeOffset.UtcNow.AddHours(1).ToUnixTimeSeconds() + "}") + ".c2lnbmVk").Wait();

            // Run with no commands returns only the start screen, which shows whether the stored
            // token was accepted.
            var screen = Run();

            Assert.StartsWith(signedInBefore ? "== ЗАЯВКИ - 3 ==" : "== Войти ==", screen);
        }

        [Fact]
        public void PAN_4_My_requests_are_listed_due_today_first_and_later_ones_last()
        {
            var list = After(RunSignedIn(), "tap Войти");

            // Request 1024 is due today; the 1002 line in progress ends right after the address,
            // having no date; the 1003 line carries a date two days ahead in dd.MM.yyyy.
            var today = list.IndexOf("- 1024 | ", StringComparison.Ordinal);
            var undated = list.IndexOf("- 2048 | В работе | Аптека № 5 | пр. Мира, 25" + Environment.NewLine, StringComparison.Ordinal);
            var later = list.IndexOf("- 2048 | Новая | Аптека № 5 | пр. Мира, 25 | " + DateTime.Today.AddDays(2).ToString("dd.MM.yyyy"), StringComparison.Ordinal);
            // today > 0 also rules out -1, so all three must be found and in that order; the list
            // text becomes the failure message.
            Assert.True(today > 0 && undated > today && later > undated, list);
        }

        [Fact]
        public void PAN_5_A_new_request_is_accepted_then_finished_once_its_work_done_and_times_are_filled()
        {
            // The first "Выполнить заявку" must fail for the empty "Что сделано"; inputs 34, 36
            // and 37 then fill the work done, and the events popup opened by 43 plus the end time
            // typed at 45 fill the times, so the second attempt succeeds.
            var screen = RunSignedIn("tap 2", "tap Принять заявку", "tap Выполнить заявку", "answer OK",
                "tap 34", "tap Добавить", "pick 36 Замена аккумулятора", "type 37 клеммы", "tap 40", "tap 43", "tap Постановка на охрану", "type 45 23:59",
                "tap Выполнить заявку");

            Assert.Contains("В работе", After(screen, "tap Принять заявку"));
            Assert.Contains("Заполните пункт «Что сделано»", After(screen, "tap Выполнить заявку"));
            // The work start picked from the panel's events popup is the event's time of day, kept once the popup closes.
            var armed = Regex.Match(After(screen, "tap 43"), @"Постановка на охрану \| (\d\d:\d\d) ").Groups[1].Value;
            // WorkStart reads the first {time: hh:mm} after "Дата работ", so the picked event's
            // time is checked right after the pick and on the finished request.
            Assert.Equal(armed, WorkStart(After(screen, "tap Постановка на охрану")));
            var done = AfterLast(screen, "tap Выполнить заявку");
            Assert.Contains("Выполнена", done);
            Assert.Contains("Выполнено: Замена аккумулятора[клеммы]", done);
            // Once the request is finished, its finish button is no longer shown.
            Assert.DoesNotContain("(Выполнить заявку)", done);
            Assert.Equal(armed, WorkStart(done));
        }

        [Fact]
        public void PAN_5_Removing_the_last_problem_removes_it_on_the_server()
        {
            // The taps on input 28 remove the last problem of 1002; refresh reloads the request,
            // so its absence shows the server deleted it, not just the page.
            var screen = RunSignedIn("tap 3", "tap 28", "tap 28", "tap refresh");

            Assert.Contains("Заявка - 1002", screen);
            Assert.DoesNotContain("Неисправность: Ложные тревоги", After(screen, "tap refresh"));
        }

        /// <summary>
        /// The lazy [\s\S]*? spans line breaks and stops at the first time after the label; a
        /// failed match yields an empty string.
        /// </summary>
        static string WorkStart(string screen) => Regex.Match(screen, @"Дата работ[\s\S]*?\{time: (\d\d:\d\d)\}").Groups[1].Value;

        [Fact]
        public void PAN_6_A_saved_edit_shows_in_the_request_history()
        {
            // Input 37 is edited and saved; the history must show both the new value and the
            // creation entry.
            var screen = RunSignedIn("tap 4", "tap 37", "type 37 Ключ у вахтёра", "tap Сохранить", "tap История");

            Assert.Contains("Отметка | Новое значение | Ключ у вахтёра", After(screen, "tap История"));
            Assert.Contains("Заявка создана", After(screen, "tap История"));
        }

        [Fact]
        public void PAN_7_The_panel_card_shows_the_panel_and_leads_to_it_on_the_map()
        {
            var screen = RunSignedIn("tap 2", "tap Карточка", "tap Показать на карте");

            var card = After(screen, "tap Карточка");
            Assert.Contains("Пульт 1", card);
            Assert.Contains("Договор 17/2023", card);
            // The map line carries the client's coordinates and driving directions.
            Assert.Contains("[map] ООО «Ромашка» at 55.7522, 37.6156 (directions: Driving)", After(screen, "tap Показать на карте"));
        }

        [Fact]
        public void PAN_8_The_panel_devices_show_the_radio_device_its_channels_and_the_transmitter()
        {
            var screen = RunSignedIn("tap 2", "tap Приборы", "tap Приток-А");

            var devices = After(screen, "tap Приборы");
            Assert.Contains("Орлан-GSM", devices);
            Assert.Contains("Привязан к ПЦН", devices);
            Assert.Contains("1. Сирена", devices);
            Assert.Contains("alarm-vpn", devices);
            Assert.Contains("Индивидуальная", After(screen, "tap Приток-А"));
        }

        [Fact]
        public void PAN_9_Groups_zones_events_and_responsible_persons_of_the_panel()
        {
            var screen = RunSignedIn("tap 2", "tap Группы", "tap Шлейфы", "tap 12", "tap События", "tap Ответственные");

            Assert.Contains("Офис", After(screen, "tap Группы"));
            Assert.Contains("Ворота склада", After(screen, "tap Шлейфы"));
            var problems = After(screen, "tap 12");
            Assert.DoesNotContain("Входная дверь", problems);
            // After tapping 12, Входная дверь must be gone while the zones in alarm and fault
            // remain.
            Assert.Contains("Окна | Состояние | Тревога", problems);
            Assert.Contains("Ворота склада | Состояние | Неисправность", problems);
            Assert.Contains("ТРЕВОГА", After(screen, "tap События"));
            Assert.Contains("Петрова А. В. (директор)", After(screen, "tap Ответственные"));
        }

        [Fact]
        public void PAN_10_Panel_schemes_by_group_and_photos_open_enlarged()
        {
            var screen = RunSignedIn("tap 2", "tap Схемы", "tap 15", "tap 1", "tap Фото");

            var schemes = After(screen, "tap Схемы");
            Assert.Contains("# Группа 2", schemes);
            Assert.Contains("== ImagePopUpView == (modal)", After(screen, "tap 15"));
            Assert.Contains("# Все группы", After(screen, "tap Фото"));
        }

        [Fact]
        public void PAN_11_Remote_commands_put_the_panel_on_the_stand_read_its_signal_and_take_it_off()
        {
            // Each command asks for input or confirmation: "answer 0:05" gives the stand time, and
            // each "answer OK" closes the next alert.
            var screen = RunSignedIn("tap 2", "tap Управление", "tap На стенд", "answer 0:05", "answer OK", "tap Уровень сигнала", "answer OK",
                "tap Снять со стенда", "answer OK");

            // Signal reading is disabled before the panel goes on the stand and again after the
            // final "answer OK" takes it off.
            Assert.Contains("(Уровень сигнала) (disabled)", After(screen, "tap Управление"));
            Assert.Contains("Команда отправлена", After(screen, "answer 0:05"));
            var signal = After(screen, "tap Уровень сигнала");
            Assert.Contains("Иванов И. И.", signal);
            // Under the "Уровень сигнала" heading, a numbered item must hold the value 6.
            Assert.Matches(@"Уровень сигнала\s+\d+\. 6\s", signal);
            Assert.Contains("(Уровень сигнала) (disabled)", AfterLast(screen, "answer OK"));
        }

        [Fact]
        public void PAN_12_Logging_out_forgets_the_token_and_shows_the_log_in_with_the_login()
        {
            // Logging out leaves the login filled in, and a later Run starting on log-in shows the
            // token is gone.
            var screen = RunSignedIn("tap Выйти");

            Assert.Contains("[Логин] = ivanov", After(screen, "tap Выйти"));
            Assert.StartsWith("== Войти ==", Run());
        }

        [Theory]
        [InlineData("", "secret", "Обязательное поле")]
        [InlineData("ivanov-the-engineer", "secret", "Не более 15 символов")]
        [InlineData("ivanov", "", "Обязательное поле")]
        [InlineData("ivanov", "wrong", "Неверный логин или пароль")]
        public void PAN_2_A_missing_too_long_or_refused_log_in_stays_on_the_log_in_page(string login, string password, string error)
        {
            // Without a token, Run starts on the log-in page.
            SecureStorage.Remove(AppConstants.JwtTokenSecureKey);

            // Inputs 2 and 3 take login and password; After cuts the transcript at the echoed tap.
            var screen = After(Run("type 2 " + login, "type 3 " + password, "tap Войти"), "tap Войти");

            Assert.Contains(error, screen);
            // The title right after the echoed tap is still log-in, so the page never changed, and
            // no token may have been stored.
            Assert.StartsWith("> tap Войти" + Environment.NewLine + "== Войти ==", screen);
            Assert.Null(SecureStorage.GetAsync(AppConstants.JwtTokenSecureKey).Result);
        }

        /// <summary>
        /// Base64url without padding, the encoding of JWT parts: "=" trimmed, "+" to "-", "/" to
        /// "_"; it builds the hand-made token of the stored-login test.
        /// </summary>
        static string Jwt(string json) => Convert.ToBase64String(Encoding.UTF8.GetBytes(json)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
    }
}
