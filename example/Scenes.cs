/*
 * Builds the game's scenes and prefabs in code with blank art and registers them with Engine:
 * scenes by name and prefabs by Resources path, each as a builder that runs when Engine loads or
 * instantiates it. Every builder is a chain of small helpers. Obj creates an object under a parent
 * with components; Clip and AutoClip attach named legacy clips with their events; Button, Toggle
 * and Text add the clickable and text pieces; Inactive and Disabled switch things off. The helpers
 * return the object they made, so calls nest into paths such as GUI/timer/timer_texture. In the
 * master scene, creation order matters: the state machines are created last.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The scenes and prefabs that the scripts look up (../shared/scene.md), built in code with blank art:
    /// each object carries only the components, Inspector values, clips and animation events the scripts use.
    /// </summary>
    public static class Scenes
    {
        /// <summary>Registers the four scenes (first scene = build index 0) and every prefab under its Resources path.</summary>
        public static void Register()
        {
            // LoadScene is registered first, which makes it build index 0, the scene that
            // LoadFirstScene loads.
            Engine.RegisterScene("LoadScene", BuildLoadScene);
            Engine.RegisterScene("MasterScene", BuildMasterScene);
            // The reset scene is a single root object carrying ResetGame.
            Engine.RegisterScene("ResetScene", () => Obj(null, "ResetGame", typeof(ResetGame)));
            Engine.RegisterScene("Credits", BuildCredits);
            RegisterPrefabs();
        }

        // ---------------------------------------------------------------- scenes

        static void BuildLoadScene()
        {
            GameObject utils = Obj(null, "CrossPlatformUtils", typeof(CrossPlatformUtils), typeof(CrossPlatformData), typeof(CrossPlatformTranslations));
            // The game id and the translation font flag are set after AddComponent, as Inspector
            // values would be.
            utils.GetComponent<CrossPlatformUtils>().GameID = "MonsterMadness";
            utils.GetComponent<CrossPlatformTranslations>().TranslationFontSettings = false;
            Obj(null, "LoadGame", typeof(LoadGame));
        }

        static void BuildMasterScene()
        {
            // Managers reached through Find("helper_objects").GetComponent.
            GameObject helpers = Obj(null, "helper_objects", typeof(GameVariables), typeof(ManagerRound), typeof(ManagerScore),
                typeof(ManagerTimer), typeof(ManagerUpgrades), typeof(ManagerPowerUp));
            GameVariables vars = helpers.GetComponent<GameVariables>();
            vars.NumBoxesPerRound = new List<int> { 3, 3, 4, 3, 4, 4, 4, 5, 5, 5, 6, 6 };
            vars.NumBoxesPerMadnessRound = new List<int> { 3, 4, 4, 5, 5, 5, 6, 6, 6, 6, 6, 6 };
            // An empty child marker under helper_objects: only its name and transform matter.
            Obj(helpers, "board_start_pos");

            GameObject board = Obj(null, "game_board", typeof(ManagerBoard), typeof(InputBoard));
            Clip(board, "gameboard_rise_anim", 1f);

            GameObject cameras = Obj(null, "cameras");
            // Only the start menu camera starts active, and it carries the scene's one
            // AudioListener; the game-play and tally cameras are created inactive.
            Obj(cameras, "camera_start_menu", typeof(Camera), typeof(AudioListener));
            Inactive(Obj(cameras, "camera_game_play", typeof(Camera)));
            Inactive(Obj(cameras, "camera_tally_screen", typeof(Camera)));

            BuildStartMenu();

            GameObject ads = Obj(null, "ad_manager", typeof(ManagerAd));
            GameObject adHolder = Obj(ads, "DrabenexAdHolder", typeof(DrabenexAd), typeof(Animator), typeof(BoxCollider));
            Animator adAnimator = adHolder.GetComponent<Animator>();
            // DrabenexAdIntro gets DrabenexAdLoop as its third argument, the slot that is null for
            // the Magatouch page's exit state below; Loop and Outro pass none.
            adAnimator.AddState("DrabenexAdIntro", 1f, "DrabenexAdLoop");
            adAnimator.AddState("DrabenexAdLoop", 1f);
            adAnimator.AddState("DrabenexAdOutro", 1f);
            // A blank 512 by 128 sprite gives the image a sprite name for Screenshot to print.
            Obj(adHolder, "DrabenexAdImage", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = BlankSprite("DrabenexAdImage", 512, 128);
            Button(adHolder, "close_button", "ExitAdClicked");

            BuildGui();

            Obj(null, "BlockRemoveSmoke", typeof(ParticleEmitter));

            GameObject powerUps = Obj(null, "power_ups");
            GameObject activations = Obj(powerUps, "powerup_activations");
            // Activations are named by index, "0" and "2", and start inactive, which also
            // deactivates everything built under them.
            GameObject bomb = Inactive(Obj(activations, "0"));
            // Three levels: colorbomb_clear, then Box with BombFXRemoveBox. Box's 1.5 s clip plays
            // on its own and fires KillBox at 1.2 s, before the clip ends.
            AutoClip(Obj(Obj(bomb, "colorbomb_clear"), "Box", typeof(BombFXRemoveBox)), "color_bomb_box", 1.5f, Ev(1.2f, "KillBox"));
            GameObject eye = Inactive(Obj(activations, "2"));
            GameObject eyeMonster = Obj(eye, "eye_monster", typeof(MeshRenderer));
            Clip(eyeMonster, "multiply_activation", 1f);
            Clip(eyeMonster, "multiply_deactivation", 1f);
            GameObject effect = Obj(eyeMonster, "multiply_effect");
            GameObject lazer = Obj(effect, "lazer", typeof(MeshRenderer));
            // The four laser clips share the one Animation that Clip adds to lazer on the first
            // call.
            foreach (string name in new[] { "lazerintro", "lazeridle", "lazerwarning", "lazercrossed" })
                Clip(lazer, name, 1f);
            Clip(Obj(effect, "iris"), "iris", 1.2f);
            Clip(Obj(effect, "iris_lit"), "iris_lit", 1f);
            Clip(Obj(effect, "energy_ray"), "energy_ray", 1f);
            Clip(Obj(effect, "energyBeam"), "energy_beam", 1f);
            Obj(effect, "dirt_burst_energybeam", typeof(ParticleEmitter));

            // Settings alone on its object (its private EnableInput must not hear "EnableInput").
            Obj(null, "iPadHelper_object", typeof(ManagerSettings));
            Obj(null, "help_exit_manager", typeof(ManagerHelpExit), typeof(ManagerPacks));

            GameObject ground = Obj(null, "ground_fx");
            // The two dirt particle objects are told apart by tag as well as by name.
            Obj(ground, "dirt_burst", typeof(ParticleEmitter)).tag = "DirtBurst";
            Obj(ground, "dirt_smoke", typeof(ParticleEmitter)).tag = "DirtSmoke";

            // Decoration that the tally destroys by name.
            Clip(Obj(null, "Mist"), "HurryUpMist", 1f);
            Obj(null, "board");
            Obj(null, "background_peices");
            Obj(null, "particle_graves");

            // Last, so that every other script has started before the start menu's intro posts to them (Start runs in
            // creation order here). Main state machine (enabled) with its states disabled; board machine disabled until StateStart enables it.
            GameObject main = Obj(null, "state_system");
            main.AddComponent<StateMachineScript>().StartState = "StateStart";
            Disabled(main, typeof(StateStart), typeof(StatePlay), typeof(StateTally), typeof(StateHelp));
            GameObject boardStates = Obj(null, "state_system_board");
            StateMachineScript boardMachine = boardStates.AddComponent<StateMachineScript>();
            boardMachine.StartState = "BoardStateWait";
            // The board machine is disabled on its own component, while its GameObject stays
            // active.
            boardMachine.enabled = false;
            // Each board state's Name is its type name, e.g. BoardStateWait, the same string given
            // as StartState above; the main states get no Name here.
            foreach (Behaviour state in Disabled(boardStates, typeof(BoardStateWait), typeof(BoardStateRise), typeof(BoardStatePlay),
                         typeof(BoardStateRemove), typeof(BoardStateFill), typeof(BoardStateWinRound), typeof(BoardStateClearRound),
                         typeof(BoardStateTimeUp), typeof(BoardStateBust)))
                ((StateSystem.StateBaseScript)state).Name = state.GetType().Name;
        }

        static void BuildStartMenu()
        {
            GameObject menu = Obj(null, "start_menu");
            // Neither menu clip is set to play automatically, so nothing runs until a script plays
            // them.
            Clip(menu, "start_menu_intro_animation", 1.5f);
            Clip(menu, "start_menu_outro_animation", 1f);

            // The three menu buttons take OnMouseDown themselves and find their particles under a holder.
            MenuButton(menu, "start_button", typeof(ButtonStart), "start_burst", "start_green_holder", "start_particle", "start_burst");
            MenuButton(menu, "madness_button", typeof(ButtonUpgrades), "upgrades_burst", "upgrade_blue_holder", "upgrade_particle", "upgrade_burst");
            MenuButton(menu, "options_button", typeof(ButtonSignIn), "sign_in_burst", "signin_orange_holder", "signin_particle", "signin_burst");
            Button(menu, "studio_button", "DrabenexButtonClicked", typeof(DrabenexButton));
            // Only looked up to be destroyed in a paid game; there is no store, so it posts nothing.
            Obj(Obj(menu, "tombstone"), "ButtonBuyNow", typeof(MeshRenderer));

            // Play Games panel (ManagerPlatform is left out so that it stays).
            GameObject gcButton = Button(menu, "GameCenterButton", "GameCenterButtonClicked", typeof(GameCenterButton));
            // Icon carries a SpriteRenderer with no sprite assigned, so Screenshot lists it
            // without a sprite name.
            Obj(gcButton, "Icon", typeof(SpriteRenderer));
            GameObject expand = Obj(menu, "GameCenterExpand");
            // Two half-second clips on the expand panel, neither automatic, so they wait to be
            // played by name.
            Clip(expand, "GameCenterExpandIntro", 0.5f);
            Clip(expand, "GameCenterExpandOutro", 0.5f);
            Button(expand, "GCAchievements", "GameCenterChallengesClilcked");
            Button(expand, "GCLeaderboards", "GameCenterLeaderBoardsClicked");
        }

        static void BuildGui()
        {
            GameObject gui = Obj(null, "GUI");

            // The generic textbox is created inactive with AnimationHelper. Its clips run 1.5 to
            // 3.5 s, and only the cross-bomb and shuffle ones carry events, at 0.5 and 1 s.
            GameObject textbox = Inactive(Obj(gui, "generic_textbox", typeof(AnimationHelper)));
            Clip(textbox, "textbox_round_go", 2.5f);
            Clip(textbox, "textbox_timesup", 3.5f);
            Clip(textbox, "textbox_busted", 2f);
            Clip(textbox, "textbox_cross_bomb", 2f, Ev(0.5f, "EarnCrossBomb"), Ev(1f, "GotCrossBomb"));
            Clip(textbox, "textbox_shuffle", 2f, Ev(0.5f, "EarnShuffle"), Ev(1f, "GotShuffle"));
            Clip(textbox, "textbox_final_launch", 1.5f);
            Clip(textbox, "textbox_nomoremoves", 3.5f);
            Clip(textbox, "textbox_bonus_all_clear", 2f);
            GameObject box = Obj(textbox, "textbox");
            // Text returns the object it made, so the shadow becomes a child of text_round:
            // textbox/text_round/text_shadow.
            GameObject roundText = Text(box, "text_round", "Round", true);
            Text(roundText, "text_shadow", "Round", true);
            // The bonus text and its shadow start empty and are not translated.
            GameObject bonus = Text(Obj(box, "text_bonus_allclear"), "bonus_points", "");
            Text(bonus, "text_shadow", "");

            GameObject widget = Obj(Obj(gui, "player_widget_3d"), "PlayerWidget3D", typeof(PlayerWidget3D));
            Clip(widget, "player_widget_slide_in", 0.5f);
            // Chained Text calls nest: LitPlayerWidget3D/TextScore3D/TextScore3DShadow, both
            // starting at "0".
            Text(Text(Obj(widget, "LitPlayerWidget3D"), "TextScore3D", "0"), "TextScore3DShadow", "0");

            GameObject helpExit = Obj(gui, "help_exit");
            // Each help and exit button sits on an inactive holder of the same name, giving paths
            // such as GUI/help_exit/help_button/help_button.
            Button(Inactive(Obj(helpExit, "help_button")), "help_button", "HelpClicked");
            Button(Inactive(Obj(helpExit, "exit_button")), "exit_button", "ExitClicked");

            // Only timer_texture is inactive; its parent timer stays active.
            GameObject timer = Inactive(Obj(Obj(gui, "timer"), "timer_texture"));
            Clip(timer, "timer_slide_in", 0.5f);
            Text(timer, "remaining_time", "");
            Text(timer, "remaining_time_shadow", "");
            // The round label and its shadow are translated, so their "Round" text is a
            // translation key.
            Text(timer, "round_number", "Round", true);
            Text(timer, "round_number_shadow", "Round", true);

            // timer2 repeats the timer layout without the round labels.
            GameObject pushTimer = Inactive(Obj(Obj(gui, "timer2"), "timer_base"));
            Clip(pushTimer, "timer2_slide_in", 0.5f);
            Text(pushTimer, "remaining_time", "");
            Text(pushTimer, "remaining_time_shadow", "");
        }

        static void BuildCredits()
        {
            GameObject root = Obj(null, "CreditsScreen", typeof(CreditsScreen));
            CreditsScreen credits = root.GetComponent<CreditsScreen>();
            // The as cast leaves CreditsTxtFile null when Resources.Load returns nothing or an
            // asset that isn't a TextAsset.
            credits.CreditsTxtFile = Resources.Load("Credits/credits") as TextAsset;
            credits.Container = Obj(root, "Container", typeof(RectTransform));
            credits.Container.GetComponent<RectTransform>().sizeDelta = new Vector2(800f, 600f);
            // Fonts are created by name only, and the sizes are set here: 36 for titles, 24 for
            // fields.
            credits.m_TitleFont = new Font("CreditsTitleFont");
            credits.m_FieldFont = new Font("CreditsFieldFont");
            credits.m_TitleFontSize = 36;
            credits.m_FieldFontSize = 24;
        }

        // ---------------------------------------------------------------- prefabs (Resources paths)

        static void RegisterPrefabs()
        {
            Prefab("Prefab/slot", () => Obj(null, "slot", typeof(ManagerSlots), typeof(BoxCollider)));
            for (int i = 0; i < 24; i++)
            {
                // The name is copied into a local inside the loop because the lambda runs later;
                // capturing i itself would give every box the final value, 24. The loop makes
                // DefaultBoxes/0 to DefaultBoxes/23.
                string name = i.ToString();
                Prefab("DefaultBoxes/" + name, () =>
                {
                    GameObject box = Obj(null, name, typeof(ManagerBox));
                    Obj(box, "normal", typeof(MeshRenderer));
                    Obj(box, "lit", typeof(MeshRenderer));
                    return box;
                });
            }
            // Sixteen monsters, DefaultMonsters/0 to /15, each with Idle, Falling and Powerup
            // renderers; the name is copied per pass as above.
            for (int i = 0; i < 16; i++)
            {
                string name = i.ToString();
                Prefab("DefaultMonsters/" + name, () =>
                {
                    GameObject monster = Obj(null, name, typeof(ManagerMonster));
                    Obj(monster, "Idle", typeof(MeshRenderer));
                    Obj(monster, "Falling", typeof(MeshRenderer));
                    Obj(monster, "Powerup", typeof(MeshRenderer));
                    return monster;
                });
            }

            foreach (string size in new[] { "small", "medium", "large" })
            {
                // box_clear_small, box_clear_medium and box_clear_large each use one name for
                // prefab, object and clip.
                string name = "box_clear_" + size;
                Prefab("Prefab/" + name, () =>
                {
                    // The clip plays on its own and fires KillSelf at 1 s, its last moment.
                    GameObject fx = AutoClip(Obj(null, name, typeof(KillFX)), name, 1f, Ev(1f, "KillSelf"));
                    Text(Obj(fx, "points"), "text_100", "100");
                    return fx;
                });
            }
            // The ghost's events fire in order at 0.2, 1 and 1.5 s, the last at the end of the
            // clip.
            Prefab("Prefab/ghost", () => AutoClip(Obj(null, "ghost", typeof(AnimationHelper), typeof(KillFX), typeof(MeshRenderer)), "ghost", 1.5f,
                Ev(0.2f, "PlayGhostSound"), Ev(1f, "GiveGhostPoints"), Ev(1.5f, "KillSelf")));
            Prefab("Prefab/timer_bonus", () =>
            {
                GameObject bonus = AutoClip(Obj(null, "timer_bonus", typeof(KillFX)), "timer_bonus", 2f, Ev(2f, "KillSelf"));
                // Nested as timer_bonus_text/timer_bunus_number/timer_bunus_number_shadow, with
                // texts empty until set.
                Text(Text(Obj(bonus, "timer_bonus_text"), "timer_bunus_number", ""), "timer_bunus_number_shadow", "");
                return bonus;
            });
            // The 3-second push warning plays out and removes itself (KillPushFX only cuts it short), so each countdown
            // shows a new one with its sound.
            Prefab("Prefab/push_notice", () =>
            {
                GameObject notice = Text(null, "push_notice", "PUSH!");
                notice.AddComponent<KillFX>();
                return AutoClip(notice, "push_notice", 3f, Ev(3f, "KillSelf"));
            });
            Prefab("Prefab/HurryUp", () =>
            {
                GameObject hurry = Text(null, "HurryUp", "HURRY UP!");
                // HurryUp has two clips and no default clip, so it plays nothing until a script
                // starts one.
                Clip(hurry, "HurryUp", 1f);
                Clip(hurry, "HurryUpText", 1f);
                return hurry;
            });
            Prefab("Prefab/tally2", () =>
            {
                GameObject tally = Obj(null, "tally2");
                // The tally clips have no events; the personal-best intro is the same 6 s long as
                // the plain one.
                Clip(tally, "tally_screen_intro", 6f);
                Clip(tally, "tally_screen_intro_personalbest", 6f);
                Clip(tally, "tally_screen_fanfare", 3f);
                GameObject tomb = Obj(tally, "tally_tombstone", typeof(MeshRenderer));
                // The three scores and their shadows nest under the tombstone and start empty.
                Text(Text(tomb, "tally_allclear_score", ""), "tally_allclear_score_shadow", "");
                Text(Text(tomb, "tally_finale_score_score", ""), "tally_finale_score_score_Shadow", "");
                Text(Text(tomb, "tally_monster_bonus_score", ""), "tally_monster_bonus_score_shadow", "");
                Button(tally, "exit_button", "ExitClicked_tally");
                Button(tally, "leaderboard_button", "GameCenterLeaderBoardsClicked_tally");
                return tally;
            });
            Prefab("Prefab/fanfare_all_clear", () => Obj(null, "fanfare_all_clear", typeof(MeshRenderer)));
            // Unlike fanfare_all_clear, the level-12 variant animates for 3 s and removes itself
            // at the end.
            Prefab("Prefab/fanfare_all_clear_level12", () =>
                AutoClip(Obj(null, "fanfare_all_clear_level12", typeof(KillFX), typeof(MeshRenderer)), "fanfare_all_clear_level12", 3f, Ev(3f, "KillSelf")));
            // Both help prefabs share one layout and differ only in the root name.
            Prefab("Prefab/help_box", () => HelpBox("help_box"));
            Prefab("Prefab/help_madness", () => HelpBox("help_madness"));
            Prefab("Prefab/ExitPrompt", () =>
            {
                GameObject prompt = Obj(null, "ExitPrompt", typeof(MeshRenderer));
                // yes posts MainMenu and no posts cancel_quit.
                Button(prompt, "yes", "MainMenu");
                Button(prompt, "no", "cancel_quit");
                return prompt;
            });
            Prefab("Prefab/Menu_Base", () =>
            {
                GameObject menu = Obj(null, "Menu_Base");
                // The prefab's root is Menu_Base, but MenuBase and the clips sit on its help_box
                // child. The intro fires MenuBaseIntro at 0.5 s, its end.
                GameObject box = AutoClip(Obj(menu, "help_box", typeof(MenuBase), typeof(iPadAnimationHelper), typeof(MeshRenderer)),
                    "Menu_Base_intro", 0.5f, Ev(0.5f, "MenuBaseIntro"));
                // The outro fires MenuBaseOutro at 0.45 s and KillSelf at 0.5 s.
                Clip(box, "Menu_Base_outro", 0.5f, Ev(0.45f, "MenuBaseOutro"), Ev(0.5f, "KillSelf"));
                Button(box, "Resume", "BackClicked");
                return menu;
            });
            Prefab("Prefab/Menu_Options", () =>
            {
                GameObject options = Obj(null, "Menu_Options");
                // An empty lit event makes each toggle post its Normal event in both directions,
                // as Toggle describes; Labels then adds the on and off texts.
                Labels(Toggle(options, "Toggle_Sounds", "ToggleSoundsClicked", ""), "Sounds: on", "Sounds: off");
                Labels(Toggle(options, "Toggle_Music", "ToggleMusicClicked", ""), "Music: on", "Music: off");
                Button(options, "Credits", "ShowCreditsClicked");
                return options;
            });
            Prefab("Prefab/Menu_Magatouch", () =>
            {
                GameObject page = Obj(null, "Menu_Magatouch", typeof(MenuBase), typeof(Animator), typeof(iPadAnimationHelper), typeof(MeshRenderer));
                // KillSelf before MenuBaseOutro in the same frame: MenuBaseDown destroys this page.
                page.GetComponent<Animator>().AddState("AboutDrabenexOut", 0.5f, null, Ev(0.5f, "KillSelf"), Ev(0.5f, "MenuBaseOutro"));
                Button(page, "Facebook", "FacebookLikeClicked");
                Button(page, "DrabenexWeb", "DrabenexWebClicked");
                Button(page, "MoreGames", "MoreGamesClicked");
                Button(page, "Back", "BackClicked");
                return page;
            });
            Prefab("Prefab/shuffle", () =>
            {
                GameObject root = Obj(null, "shuffle");
                GameObject button = Button(root, "shuffle_button", "ShuffleClicked", typeof(ButtonShuffle));
                Text(button, "count", "0");
                Text(button, "count_shadow", "0");
                return root;
            });
            Prefab("Prefab/row_bomb", () =>
            {
                GameObject root = Obj(null, "row_bomb");
                // Unlike the options toggles, the cross-bomb toggle posts CrossUnselected when
                // turned off.
                GameObject button = Toggle(root, "row_bomb_button", "CrossBombClicked", "CrossUnselected", typeof(ButtonCrossBomb));
                Text(button, "count", "0");
                Text(button, "count_shadow", "0");
                return root;
            });
            Prefab("Prefab/CrossBombText", () => Text(null, "CrossBombText", "Tap a box to blast its row and column"));
            Prefab("Prefab/cross_bomb_bonus", () => Bonus("cross_bomb_bonus"));
            Prefab("Prefab/shuffle_bonus", () => Bonus("shuffle_bonus"));
            // The icon and activation prefabs exist only for index 0.
            Prefab("Prefab/power_ups/icons/0", () => Obj(null, "0", typeof(MeshRenderer)));
            Prefab("Prefab/power_ups/activations/0", () => Obj(null, "0"));
            Prefab("Prefab/power_ups/powerup_icon_disappear", () =>
                AutoClip(Obj(null, "powerup_icon_disappear", typeof(KillFX), typeof(MeshRenderer)), "powerup_icon_disappear", 1f, Ev(1f, "KillSelf")));
            // Registered under Prefabs/, not Prefab/, so it is found only by that exact path.
            Prefab("Prefabs/DebugGui", () =>
            {
                GameObject debug = Obj(null, "DebugGui");
                Obj(debug, "AssertMessage", typeof(GUIText));
                Obj(debug, "RevisionNumber", typeof(GUIText));
                return debug;
            });
        }

        static void MenuButton(GameObject menu, string name, Type script, string clip, string holder, string particle, string burst)
        {
            // The clip is named after the burst argument and lasts 0.5 s. The particle object gets
            // a ParticleRenderer; the burst object gets only an emitter.
            GameObject button = Clip(Obj(menu, name, script, typeof(BoxCollider), typeof(MeshRenderer)), clip, 0.5f);
            GameObject particles = Obj(button, holder);
            Obj(particles, particle, typeof(ParticleEmitter), typeof(ParticleRenderer));
            Obj(particles, burst, typeof(ParticleEmitter));
        }

        static GameObject HelpBox(string rootName)
        {
            GameObject root = Obj(null, rootName);
            // The 0.5 s intro plays on its own; the outro of the same length waits for a script.
            GameObject box = AutoClip(Obj(root, "help_box", typeof(MeshRenderer)), "help_box_intro", 0.5f);
            Clip(box, "help_box_outro", 0.5f);
            Button(box, "Resume", "ResumeClicked");
            Button(box, "Challenges", "ChallengesClicked");
            Button(box, "Leaderboards", "LeaderboardClicked");
            Text(box, "upgrade_text", "");
            return root;
        }

        static GameObject Bonus(string name)
        {
            // The clip shares the object's name and fires GiveCrossshuffleAward at 0.5 s, then
            // KillSelf at its end.
            return AutoClip(Obj(null, name, typeof(AnimationHelper), typeof(KillFX), typeof(MeshRenderer)), name, 1f,
                Ev(0.5f, "GiveCrossshuffleAward"), Ev(1f, "KillSelf"));
        }

        // ---------------------------------------------------------------- helpers: one object per line

        /// <summary>A GameObject under parent (or a root) with the given components.</summary>
        public static GameObject Obj(GameObject parent, string name, params Type[] components)
        {
            GameObject go = new GameObject(name);
            // A null parent leaves the object as a scene root.
            if (parent != null)
                go.transform.parent = parent.transform;
            // Components are added in the order given.
            foreach (Type type in components)
                go.AddComponent(type);
            return go;
        }

        static GameObject Inactive(GameObject go)
        {
            // Returns the same object so the call can wrap Obj inline.
            go.SetActive(false);
            return go;
        }

        static List<Behaviour> Disabled(GameObject go, params Type[] components)
        {
            List<Behaviour> added = new List<Behaviour>();
            foreach (Type type in components)
            {
                // The cast requires every type to be a Behaviour; any other Component type would
                // throw InvalidCastException.
                Behaviour behaviour = (Behaviour)go.AddComponent(type);
                behaviour.enabled = false;
                added.Add(behaviour);
            }
            return added;
        }

        static void Prefab(string path, Func<GameObject> build)
        {
            Engine.RegisterPrefab(path, build);
        }

        static AnimationEvent Ev(float time, string function)
        {
            AnimationEvent e = new AnimationEvent();
            e.time = time;
            e.functionName = function;
            return e;
        }

        /// <summary>Adds a legacy clip of that length (and its animation events) to the object's Animation.</summary>
        static GameObject Clip(GameObject go, string name, float length, params AnimationEvent[] events)
        {
            Animation animation = go.GetComponent<Animation>();
            // One Animation per object: later clips join the one added by the first call.
            if (animation == null)
                animation = go.AddComponent<Animation>();
            AnimationClip clip = new AnimationClip();
            clip.name = name;
            clip.length = length;
            foreach (AnimationEvent e in events)
                clip.AddEvent(e);
            // The clip is registered under its own name, which GetClip in AutoClip relies on.
            animation.AddClip(clip, name);
            return go;
        }

        /// <summary>A clip that plays by itself when the object is first enabled (Animation.clip + playAutomatically).</summary>
        static GameObject AutoClip(GameObject go, string name, float length, params AnimationEvent[] events)
        {
            Clip(go, name, length, events);
            Animation animation = go.GetComponent<Animation>();
            // The default clip is whichever AutoClip call ran last on the object.
            animation.clip = animation.GetClip(name);
            animation.playAutomatically = true;
            return go;
        }

        /// <summary>A plain button: ButtonScript3D posting eventName on release, a BoxCollider and a (blank) renderer.</summary>
        static GameObject Button(GameObject parent, string name, string eventName, params Type[] extra)
        {
            GameObject go = Obj(parent, name, typeof(ButtonScript3D), typeof(BoxCollider), typeof(MeshRenderer));
            // Extra scripts are added after ButtonScript3D, the collider and the renderer.
            foreach (Type type in extra)
                go.AddComponent(type);
            go.GetComponent<ButtonScript3D>().NormalObjectEventName = eventName;
            return go;
        }

        /// <summary>A toggle button: Normal event when turning on, Lit event (else Normal) when turning off.</summary>
        static GameObject Toggle(GameObject parent, string name, string normalEvent, string litEvent, params Type[] extra)
        {
            GameObject go = Button(parent, name, normalEvent, extra);
            ButtonScript3D button = go.GetComponent<ButtonScript3D>();
            // Toggle keeps the normal event that Button already assigned and only adds the toggle
            // flag and the lit event.
            button.ToggleButton = true;
            button.LitObjectEventName = litEvent;
            return go;
        }

        /// <summary>An options toggle's two looks as texts: Lit = on, Normal = off (ManagerSettings.SetUpOldSettings sets
        /// ToggleState = !setting and then flips it with ToggleButtonState, so a setting that is on shows the Lit object).</summary>
        static void Labels(GameObject toggle, string on, string off)
        {
            ButtonScript3D button = toggle.GetComponent<ButtonScript3D>();
            button.LitObject = Text(toggle, "on", on);
            button.NormalObject = Text(toggle, "off", off);
        }

        /// <summary>A TextMesh with its MeshRenderer; translated ones also get a named font and material and a TextTranslator
        /// (their initial text is a key of Resources/CrossplatformData/translations).</summary>
        static GameObject Text(GameObject parent, string name, string text, bool translated = false)
        {
            GameObject go = Obj(parent, name, typeof(TextMesh), typeof(MeshRenderer));
            TextMesh mesh = go.GetComponent<TextMesh>();
            mesh.text = text;
            if (translated)
            {
                // Translated texts get a font and a material name and a TextTranslator;
                // untranslated ones keep their text as given.
                mesh.font = new Font("GameFont");
                go.GetComponent<MeshRenderer>().material.name = "GameFontMaterial";
                go.AddComponent<TextTranslator>();
            }
            return go;
        }

        static Sprite BlankSprite(string name, int width, int height)
        {
            // The sprite covers the whole blank texture, with its pivot at the centre.
            Sprite sprite = Sprite.Create(new Texture2D(width, height), new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }
    }
}
