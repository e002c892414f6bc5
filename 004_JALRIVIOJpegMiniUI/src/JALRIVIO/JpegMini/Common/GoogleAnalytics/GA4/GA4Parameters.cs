/*
 * Collects the names and fixed values used to build GA4 analytics parameters. The enums give
 * request keys, dimension and metric names, dimension values and event names, several in lowercase
 * or snake_case form. Three static dictionaries turn SalesChannel, UserLevel and LicenseStatus
 * into hyphenated text. GA4AggregateData sends RtMetrics and EventScopeDimensionsValues names
 * through ToString, so renaming a member of those enums changes the text that goes out. The class
 * holds only types and static data and has no behaviour of its own.
 */
using System.Collections.Generic;

namespace JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4
{
    public sealed class GA4Parameters
    {
        /// <summary>
        /// The explicit values run from 0 to 5, and each has text in LicenseStatusValues. That
        /// dictionary lists them in a different order, so look them up by key.
        /// </summary>
        public enum LicenseStatus
        {
            PreTrial = 0,
            Trial = 1,
            Ok = 2,
            ExpiredTrial = 3,
            VersionInvalid = 4,
            Invalid = 5
        }

        public enum UserLevel
        {
            Unknown = 0,
            Low = 1,
            MediumLow = 2,
            MediumHigh = 3,
            High = 4
        }

        /// <summary>
        /// RequestParams ends with up, upn, ep and epn, which line up by name with the four members
        /// after None. GA4RequestData passes None for its base keys.
        /// </summary>
        public enum ParameterKind
        {
            None = 0,
            UserProperty = 1,
            UserPropertyNumber = 2,
            EventParam = 3,
            EventParamNumber = 4
        }

        public enum SalesChannel
        {
            PhotoshopExtension = 0,
            LightroomPlugin = 1,
            Retail = 2,
            CaptureOnePlugin = 3
        }

        /// <summary>
        /// Several members (sof, bpptier, uatom, frt, rt, ucodec, transe) share their names with
        /// GA4AggregateData properties.
        /// </summary>
        public enum EventScopeDimensions
        {
            bloc,
            nsus,
            pac,
            sof,
            let,
            omode,
            customu,
            sourcet,
            vignore,
            bpptier,
            uatom,
            vok,
            frt,
            rt,
            ucodec,
            transe,
            tst,
            sc,
            puv,
            ig
        }

        /// <summary>
        /// GA4AggregateData reads failure from here through ToString, so this member's spelling is
        /// the value sent.
        /// </summary>
        public enum EventScopeDimensionsValues
        {
            main_window,
            trial_end_block,
            menu,
            trial_signup,
            post_activation,
            trial_activation,
            manual,
            trial_buy,
            upgrade,
            success,
            failure,
            expired_launch,
            auto_update,
            v2_license_detected,
            v2_license_entered,
            expired_license_entered,
            original,
            export,
            resize,
            multisize,
            yes,
            no,
            drag,
            mini,
            system,
            open,
            undefined,
            settings,
            free_activation
        }

        public enum EventType
        {
            eula_accepted,
            eula_skipped,
            buy_button_click,
            start_trial_click,
            free_trial_click,
            enter_code_click,
            newsletter_signup,
            trial_signup_start,
            trial_activation,
            purchased_activation,
            app_session_start,
            activation_code_entered,
            license_extension,
            optimization_session_done,
            video_file_processed,
            rate_now_click,
            rate_later_click,
            skip_log_viewed,
            skip_log_saved,
            trial_signup_prompt,
            configuration_screen_viewed,
            configuration_changed,
            settings_screen_viewed,
            overview_screen_viewed,
            overview_data_exported,
            cfu_screen_viewed,
            cfu_update_clicked,
            cfu_remind_later,
            cfu_skip
        }

        /// <summary>
        /// savedb and duration also exist as GA4AggregateData properties.
        /// </summary>
        public enum EventsMetrics
        {
            value,
            failc,
            skipc,
            heicc,
            videoc,
            jpegc,
            savedb,
            duration
        }

        /// <summary>
        /// GA4RequestData builds its v, tid, cid and _et keys from these members through
        /// InternalHelpers.ParameterKey.
        /// </summary>
        public enum RequestParams
        {
            v,
            tid,
            _dbg,
            cid,
            en,
            _et,
            up,
            upn,
            ep,
            epn
        }

        /// <summary>
        /// unknown is the starting text of GA4AggregateData's bppTier, frt and rt fields.
        /// </summary>
        public enum RtMetrics
        {
            unknown,
            low,
            medium,
            high
        }

        public enum UserScopeDimensions
        {
            schan,
            prod,
            vers,
            lstat,
            woop,
            minime,
            ulevel
        }

        /// <summary>
        /// Covers all four SalesChannel members, so the indexer finds every defined channel. A
        /// value cast from an undefined number throws KeyNotFoundException. readonly fixes only the
        /// reference, so entries can still be added or changed at run time.
        /// </summary>
        public static readonly Dictionary<SalesChannel, string> SalesChannelValues = new Dictionary<SalesChannel, string>
        {
            {
                GA4Parameters.SalesChannel.PhotoshopExtension,
                "win-pro-photoshop-extension"
            },
            {
                GA4Parameters.SalesChannel.CaptureOnePlugin,
                "win-capture-one-plugin"
            },
            {
                GA4Parameters.SalesChannel.LightroomPlugin,
                "win-pro-lightroom-plug-in"
            },
            {
                GA4Parameters.SalesChannel.Retail,
                "win-pro-retail"
            }
        };

        /// <summary>
        /// Has an entry for each of the five UserLevel members; note the hyphenated medium-low and
        /// medium-high forms.
        /// </summary>
        public static readonly Dictionary<UserLevel, string> UserLevelValues = new Dictionary<UserLevel, string>
        {
            {
                GA4Parameters.UserLevel.Unknown,
                "unknown"
            },
            {
                GA4Parameters.UserLevel.Low,
                "low"
            },
            {
                GA4Parameters.UserLevel.MediumLow,
                "medium-low"
            },
            {
                GA4Parameters.UserLevel.MediumHigh,
                "medium-high"
            },
            {
                GA4Parameters.UserLevel.High,
                "high"
            }
        };

        /// <summary>
        /// Has an entry for each of the six LicenseStatus members, with exp-trial and
        /// version-invalid as the shortened or hyphenated forms.
        /// </summary>
        public static readonly Dictionary<LicenseStatus, string> LicenseStatusValues = new Dictionary<LicenseStatus, string>
        {
            {
                GA4Parameters.LicenseStatus.Ok,
                "ok"
            },
            {
                GA4Parameters.LicenseStatus.ExpiredTrial,
                "exp-trial"
            },
            {
                GA4Parameters.LicenseStatus.Invalid,
                "invalid"
            },
            {
                GA4Parameters.LicenseStatus.PreTrial,
                "pre-trial"
            },
            {
                GA4Parameters.LicenseStatus.Trial,
                "trial"
            },
            {
                GA4Parameters.LicenseStatus.VersionInvalid,
                "version-invalid"
            }
        };
    }
}
