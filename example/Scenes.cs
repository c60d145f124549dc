// The host's part: builds in code the objects each scene holds, as Unity would load them from the
// scene files (build indices: 0 setup, 1-8 world1-8, 9-16 boss1-8, 17 Menus, 18 intro, 19 outro,
// 20 credits). Prefabs are assets made once in the first scene. Art is a blank placeholder named
// after its field.
using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The static prefabs are filled only by setup and read by boss, so the setup scene has to run
/// before any boss scene; a boss built first would get nulls.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Indexed by grid value, filled by cells(). Every level prefab and levelManager.hardBlock
	/// share this one array.
	/// </summary>
	static GameObject[] blocks;
	static GameObject enemyPrefab, popEffect, forcefield, lazzers, lazzersPreparation;
	// A boss's beam lasts half of it, less than the red flash, so a shot costs one life.
	const float lazerDuration = 1.8f;

	/// <summary>
	/// World n gets build index n and boss n gets 8 + n, so boss3 is index 11.
	/// </summary>
	public static void register()
	{
		Engine.scene("setup", 0, setup);
		for (int i = 1; i <= 8; i++)
		{
			// A copy per pass: a lambda capturing i itself would see its final value, 9, by the
			// time the scene is built.
			int n = i;
			// Every world scene builds the same playfield, with the player starting at (3, 0, 3).
			Engine.scene("world" + n, n, () => playfield(new Vector3(3, 0, 3)));
			Engine.scene("boss" + n, 8 + n, () => boss(n));
		}
		Engine.scene("Menus", 17, menus);
		Engine.scene("intro", 18, comic);
		Engine.scene("outro", 19, comic);
		Engine.scene("credits", 20, credits);
	}

	// ---- helpers ----

	static GameObject make(string name, GameObject parent, Vector3 position)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent.transform;
		// Set after the parent, so the position is relative to that parent, or to the world for a
		// root object.
		go.transform.localPosition = position;
		return go;
	}
	static GameObject make(string name) { return make(name, null, Vector3.zero); }

	/// <summary>The camera Camera.main finds: tagged MainCamera, with a Camera.</summary>
	static GameObject mainCamera(Vector3 position)
	{
		GameObject camera = make("Main Camera", null, position);
		// The tag plus the Camera component are what Camera.main looks for.
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		return camera;
	}

	static GameObject asset(string name, string tag)
	{
		GameObject go = Engine.prefab(name);
		// The tag is what the game's scripts search and compare by, such as "ball", "collidable"
		// or "boss".
		go.tag = tag;
		return go;
	}

	/// <summary>Something seen: a renderer with its own material, named after the object.</summary>
	static GameObject look(GameObject go)
	{
		// Each object gets a new material of its own, named after the object.
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material(go.name);
		return go;
	}

	static GameObject box(GameObject go, bool trigger)
	{
		// A trigger lets things pass through and still raise trigger events; the blocks are
		// triggers, while the ball, bosses and menu tiles are solid.
		look(go).AddComponent<Collider>().isTrigger = trigger;
		return go;
	}

	static Animation clips(GameObject go, params string[] names)
	{
		// The clips are empty and serve only to register the names the scripts play, such as
		// "walk" or "degats".
		Animation a = go.AddComponent<Animation>();
		foreach (string n in names)
			a.AddClip(new AnimationClip(), n);
		return a;
	}

	/// <summary>Blank placeholders for the art fields still empty, named after the field.</summary>
	static T art<T>(T c)
	{
		// Only public fields are looked at, of the texture, movie, sound and material types or
		// arrays of them.
		foreach (FieldInfo f in c.GetType().GetFields())
		{
			Type t = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
			if (t != typeof(Texture) && t != typeof(Texture2D) && t != typeof(MovieTexture) && t != typeof(AudioClip) && t != typeof(Material))
				continue;
			// A single field is filled only while it is null. An array field that is still null
			// stays null, so callers size arrays first: bonusIcons = new Texture2D[5] gets
			// bonusIcons0 to bonusIcons4.
			if (!f.FieldType.IsArray && f.GetValue(c) == null)
				f.SetValue(c, placeholder(t, f.Name));
			Array list = f.GetValue(c) as Array;
			for (int i = 0; list != null && i < list.Length; i++)
				if (list.GetValue(i) == null)
					list.SetValue(placeholder(t, f.Name + i), i);
		}
		return c;
	}

	static object placeholder(Type t, string name)
	{
		// Material and Texture2D need constructor arguments, a 1×1 texture here; the other types
		// are made through their parameterless constructors.
		UnityEngine.Object o = t == typeof(Material) ? new Material(name) : t == typeof(Texture2D) ? new Texture2D(1, 1) : (UnityEngine.Object)Activator.CreateInstance(t);
		o.name = name;
		return o;
	}

	static GameObject effect(string name, float lasts)
	{
		GameObject e = look(asset(name, "Untagged"));
		// The effect removes itself after the given seconds: 0.5 for the impacts and the hurt
		// effect, 1 for the shock wave.
		e.AddComponent<destroyAfter>().timeBeforeDestruct = lasts;
		return e;
	}

	// ---- the first scene: what lives across scenes, and the prefabs ----

	static readonly string[] textFields = { "loading", "level", "continued", "replay", "exits", "worldOver", "play", "achievements",
		"sameBonus1min", "endLevel3stars", "kill100enemies", "kill500enemies" };
	/// <summary>
	/// Each row is a language code, then the twelve strings in textFields order, then three
	/// '|'-joined lists: the bonus tutorial, the input tutorial and the erase-confirm lines.
	/// </summary>
	static readonly string[][] words = {
		new[] { "EN", "Loading...", "Level", "Continue", "Replay", "Exit", "World over!", "Play", "Achievements",
			"Same bonus for a minute", "Three stars on a level", "100 enemies destroyed", "500 enemies destroyed",
			"Fireball: breaks through blocks|Electric: walk through green blocks|Multiball: two more balls|Freeze: enemies stop|Shockwave: blows up the blocks round the ball",
			"Press 3|Press 2|Press 1|Press 5|-|Press 4", "Erase your progress?|Yes|No|Progress erased" },
		new[] { "FR", "Chargement...", "Niveau", "Continuer", "Rejouer", "Quitter", "Monde terminé !", "Jouer", "Succès",
			"Le même bonus une minute", "Trois étoiles sur un niveau", "100 ennemis détruits", "500 ennemis détruits",
			"Boule de feu : traverse les blocs|Électrique : traverse les blocs verts|Multiballe : deux balles de plus|Glace : les ennemis s'arrêtent|Onde de choc : fait sauter les blocs autour de la balle",
			"Touche 3|Touche 2|Touche 1|Touche 5|-|Touche 4", "Effacer la progression ?|Oui|Non|Progression effacée" },
		new[] { "DE", "Laden...", "Level", "Weiter", "Nochmal", "Ende", "Welt geschafft!", "Spielen", "Erfolge",
			"Derselbe Bonus eine Minute", "Drei Sterne in einem Level", "100 Gegner zerstört", "500 Gegner zerstört",
			"Feuerball: bricht durch Blöcke|Elektro: durch grüne Blöcke gehen|Multiball: zwei Bälle mehr|Eis: Gegner halten an|Schockwelle: sprengt die Blöcke um den Ball",
			"Taste 3|Taste 2|Taste 1|Taste 5|-|Taste 4", "Fortschritt löschen?|Ja|Nein|Fortschritt gelöscht" },
		new[] { "IT", "Caricamento...", "Livello", "Continua", "Rigioca", "Esci", "Mondo finito!", "Gioca", "Obiettivi",
			"Lo stesso bonus per un minuto", "Tre stelle in un livello", "100 nemici distrutti", "500 nemici distrutti",
			"Palla di fuoco: sfonda i blocchi|Elettrico: attraversa i blocchi verdi|Multipalla: due palle in più|Ghiaccio: i nemici si fermano|Onda d'urto: fa saltare i blocchi intorno alla palla",
			"Tasto 3|Tasto 2|Tasto 1|Tasto 5|-|Tasto 4", "Cancellare i progressi?|Sì|No|Progressi cancellati" },
		new[] { "ES", "Cargando...", "Nivel", "Continuar", "Repetir", "Salir", "¡Mundo terminado!", "Jugar", "Logros",
			"El mismo bonus un minuto", "Tres estrellas en un nivel", "100 enemigos destruidos", "500 enemigos destruidos",
			"Bola de fuego: atraviesa los bloques|Eléctrico: cruza los bloques verdes|Multibola: dos bolas más|Hielo: los enemigos se paran|Onda expansiva: vuela los bloques junto a la bola",
			"Tecla 3|Tecla 2|Tecla 1|Tecla 5|-|Tecla 4", "¿Borrar el progreso?|Sí|No|Progreso borrado" },
	};

	static void setup()
	{
		make("setup").AddComponent<setup>();
		make("loadMenus").AddComponent<loadMenus>();

		GameObject sound = make("SoundController");
		SoundController sounds = sound.AddComponent<SoundController>();
		// Sized before art so each of the eight ambiance slots gets a placeholder.
		sounds.ambiances = new AudioClip[8];
		art(sounds);
		foreach (string source in new[] { "SoundAmbianceSource", "SoundFXSource", "SoundEnemies" })
			make(source, sound, Vector3.zero).AddComponent<AudioSource>();
		GameObject.Find("SoundAmbianceSource").GetComponent<AudioSource>().loop = true;

		GameObject manager = make("levelManager");
		// The tag is how block and ballMove find the manager.
		manager.tag = "levelManager";
		manager.AddComponent<PlayerData>();
		levelManager lm = manager.AddComponent<levelManager>();
		// Sits on the same object as levelManager, since its OnGUI gets levelManager through
		// GetComponent.
		art(manager.AddComponent<Achievements>());
		foreach (string[] w in words)
		{
			// One Texts per language under the manager, named Texts-EN, Texts-FR and so on.
			Texts t = make("Texts-" + w[0], manager, Vector3.zero).AddComponent<Texts>();
			for (int i = 0; i < textFields.Length; i++)
				typeof(Texts).GetField(textFields[i]).SetValue(t, w[i + 1]);
			t.tutoBonus = w[13].Split('|');
			t.tutoInputPC = w[14].Split('|');
			t.saveErasedConfirm = w[15].Split('|');
		}
		GameObject tuto = make("TutoManager", manager, Vector3.zero);
		tuto.AddComponent<TutoManager>().goLevelManager = manager;

		lm.tutoPrefab = tuto;
		lm.mute = false;
		lm.bonusActivated = true;
		lm.ennemyCoolDown = 4;
		lm.ennemyPopChance = 0.75f;
		lm.bonusIcons = new Texture2D[5];
		lm.bonusBars = new Texture2D[4];
		art(lm);
		// Has to come before the level prefabs are made, since each one takes this array.
		blocks = cells();
		// Grid value 4 is enumType.hardBlock.
		lm.hardBlock = blocks[4];
		lm.impacts = new GameObject[6];
		for (int i = 0; i < 6; i++)
			lm.impacts[i] = effect("impact" + i, 0.5f);
		lm.hurtEffect = effect("hurtEffect", 0.5f);
		lm.exploWave = effect("exploWave", 1f);
		lm.fireball = bonusKind(bonus.bonusName.fireball, 10);
		lm.multiball = bonusKind(bonus.bonusName.multiball, 10);
		lm.electric = bonusKind(bonus.bonusName.electric, 10);
		lm.score = bonusKind(bonus.bonusName.score, 8);
		// The shock wave lasts 2 s; fireball, multiball and electric last 10 s, and score lasts 8
		// s.
		lm.shockWave = bonusKind(bonus.bonusName.shockWave, 2);
		popEffect = effect("popEffect", 1.5f);
		forcefield = look(asset("forcefield", "Untagged"));
		// Set under the boss while it aims, so it has an Animation like the boss's other children.
		lazzersPreparation = effect("lazzersPreparation", 1);
		lazzersPreparation.AddComponent<Animation>();
		lazzers = effect("lazzers", 1);
		lazzers.tag = "lazzer";
		// A beam from the boss along the way it faces, across a boss room (33 cells), none behind.
		for (int z = 1; z <= 33; z++)
			box(make("beam", lazzers, new Vector3(0, 0, z)), true).AddComponent<deathTrap>().deathBall = false;
		// Made once here; each enemy's two pick-up drops are made inside it.
		enemyPrefab = enemy();
		lm.enemyBlock = enemyPrefab;
		lm.levels = new GameObject[80];
		// Levels 1 to 80: from level 31 on they have enemies, and the even-numbered ones are
		// scored on blocks. Level 31 has enemies and is timed, and level 40 has enemies and is
		// block-scored.
		for (int n = 1; n <= 80; n++)
			lm.levels[n - 1] = level(n, n > 30, n % 2 == 0);
		lm.bossLevels = new GameObject[8];
		for (int b = 1; b <= 8; b++)
			lm.bossLevels[b - 1] = level(1000 + b, false, false);
	}

	static GameObject level(int num, bool enemies, bool blockScored)
	{
		level l = Engine.prefab("Level" + num).AddComponent<level>();
		l.num = num;
		l.enableEnemies = enemies;
		l.isBlockScored = blockScored;
		// Every level gets a perfect time of 20 s in place of the default 30.
		l.perfectTime = 20;
		l.blocks = blocks;
		return l.gameObject;
	}

	static GameObject bonusKind(bonus.bonusName kind, float duration)
	{
		// Named after the enum value, as "bonus-fireball".
		bonus b = asset("bonus-" + kind, "Untagged").AddComponent<bonus>();
		b.bonustype = kind;
		b.duration = duration;
		return b.gameObject;
	}

	/// <summary>A pick-up: the player's pickUpBonuses takes it.</summary>
	static GameObject pickUp(bonus.bonusName kind)
	{
		// A half-size trigger tagged "bonus".
		GameObject p = box(asset("pickUp-" + kind, "bonus"), true);
		p.transform.localScale = Vector3.one * 0.5f;
		p.AddComponent<bonus>().bonustype = kind;
		p.AddComponent<floating>();
		return p;
	}

	static GameObject enemy()
	{
		// A trigger tagged "enemy" at 0.8 scale, with a rigidbody, needing two hits, and dropping
		// a fireball or an extra life at a rate of 0.4 each.
		GameObject e = box(asset("enemy", "enemy"), true);
		e.transform.localScale = Vector3.one * 0.8f;
		e.AddComponent<Rigidbody>();
		enemy script = e.AddComponent<enemy>();
		script.speed = 2;
		script.isMoving = true;
		script.hitsToDestroy = 2;
		script.dropList = new[] { pickUp(bonus.bonusName.fireball), pickUp(bonus.bonusName.extraLife) };
		script.dropRates = new[] { 0.4f, 0.4f };
		GameObject mesh = make("mesh", e, Vector3.zero);
		look(mesh);
		clips(mesh, "activate", "idle", "walk", "degats");
		art(mesh.AddComponent<menuActiveUnactiveShader>());
		return e;
	}

	/// <summary>The prefab of each grid value, named W1B[value] (teleporter looks for the ball as W1B3(Clone)).</summary>
	static GameObject[] cells()
	{
		// Twenty slots for grid values 0 to 19. Slots 0, 5, 11, 12 and 13 stay null, and
		// instanciateLevel skips them; slot 3 gets the ball at the end.
		GameObject[] c = new GameObject[20];
		foreach (int v in new[] { 1, 2, 4, 6, 7, 8, 9, 10, 14, 15, 16, 17, 18, 19 })
		{
			// Values 1 and 2 are tagged "collidable", the blocks a win needs; the others start
			// Untagged, and some get other tags below.
			c[v] = box(asset("W1B" + v, v <= 2 ? "collidable" : "Untagged"), true);
			c[v].AddComponent<block>();
		}
		foreach (int v in new[] { 4, 7, 16, 18 })
			c[v].tag = "wall";
		// Solid, so that only the grid holds the player back and an electric player walks through.
		c[7].collider.isTrigger = false;
		// On boss levels a broken blue block comes back after 5 s; a red one stays broken.
		c[1].GetComponent<block>().repop = 5;
		c[6].AddComponent<deathTrap>().deathBall = false;
		// Both are tagged "deathBlock", but only 8 gets the deathBlock and deathTrap scripts.
		c[8].tag = c[9].tag = "deathBlock";
		c[8].AddComponent<deathBlock>();
		c[8].AddComponent<deathTrap>().deathBall = false;
		c[10].tag = "switch";
		look(make("light", c[10], Vector3.zero));
		art(c[10].AddComponent<switchBlock>());
		// Grid value 14 is the exit cell that block ends the level on; its animation has two
		// frames.
		Animation2D exit = c[14].AddComponent<Animation2D>();
		exit.imageList = new Texture2D[2];
		art(exit);
		// The progressive block holds four looks as children: W1B17 and step1 to step3.
		foreach (string step in new[] { "W1B17", "step1", "step2", "step3" })
			look(make(step, c[17], Vector3.zero));
		c[17].AddComponent<progressive>();
		c[18].AddComponent<movableBlock>();
		c[19].AddComponent<teleporter>();
		c[19].AddComponent<AnimatedTextureExtended>();

		// Solid with a rigidbody, so the trigger blocks raise ballMove's OnTriggerEnter. At scale
		// 0.5 its reach to a one-unit block is (0.5 + 1) / 2 = 0.75.
		GameObject ball = box(asset("W1B3", "ball"), false);
		ball.transform.localScale = Vector3.one * 0.5f;
		ball.AddComponent<Rigidbody>();
		// Gives value 3 a block like every other cell, so instanciateLevel can set it up and then
		// clear the ball's cell to air.
		ball.AddComponent<block>();
		ball.AddComponent<ballMove>();
		ball.AddComponent<TrailRenderer>().endWidth = 0.2f;
		// The asset is named W1B3, so placed balls are named W1B3(Clone), the name checkBonuses
		// spares when multiball ends.
		c[3] = ball;
		return c;
	}

	// ---- a level's playfield, and the bosses ----

	static GameObject playfield(Vector3 start)
	{
		// 15 units up and 6 behind the start, the same 6-unit offset CameraScrolling adds in 3D.
		GameObject camera = mainCamera(start + new Vector3(0, 15, -6));
		camera.transform.rotation = Quaternion.Euler(68, 0, 0);
		camera.AddComponent<cameraControl>();
		camera.AddComponent<CameraScrolling>();
		make("Sky", null, new Vector3(0, 10, 0)).AddComponent<followAndLookCam>();
		make("Blocks");
		// The two parents instanciateLevel looks up by name; getRemainingBlocks counts the
		// children of BlocksToWin.
		make("BlocksToWin");
		GameObject stick = make("Joystick");
		stick.tag = "stick";
		stick.AddComponent<VirtualJoystickRegion>();
		look(make("shadowBlob")).tag = "shadowBlob";

		GameObject player = make("Player", null, start);
		player.tag = "Player";
		// Its local x runs along world -z and its local y along world -x, as playerMoves expects.
		player.transform.rotation = Quaternion.Euler(270, 90, 0);
		player.transform.localScale = Vector3.one;
		player.AddComponent<CharacterController>();
		playerControl control = player.AddComponent<playerControl>();
		control.magnetForceEasy = 20;
		control.magnetForceHard = 15;
		art(control);
		player.AddComponent<pickUpBonuses>();
		// Two skins, normal and electric, each with the four walk and idle clips.
		foreach (string skin in new[] { "normal", "electric" })
			clips(look(make(skin, player, Vector3.zero)), "idle", "walk_Left", "walk_Up", "walk_45");
		control.ballControlAura = new[] { look(make("aura1", player, Vector3.zero)), look(make("aura2", player, Vector3.zero)) };
		control.ballControlArrows = make("arrows", player, Vector3.zero);
		return player;
	}

	static void boss(int n)
	{
		// Boss 8 has a wider room: the player starts at (4, 0, 15) and the boss at (40, 0, 15),
		// against (4, 0, 4) and (15, 0, 15) for the others.
		Vector3 start = n == 8 ? new Vector3(4, 0, 15) : new Vector3(4, 0, 4);
		playfield(start);
		// The boss script is the class named boss1 to boss8 in the game's assembly.
		Type script = typeof(levelManager).Assembly.GetType("boss" + n);
		GameObject body = box(make("W" + n + "Boss(Clone)", null, n == 8 ? new Vector3(40, 0, 15) : new Vector3(15, 0, 15)), false);
		body.tag = "boss";
		body.AddComponent<Rigidbody>();
		GameObject mesh = make("Boss", body, Vector3.zero);
		// Only invocation is given a length, 10 s.
		clips(mesh, "activate", "idle", "walk", "degats", "destruction", "laser", "levite", "invocation").GetClip("invocation").length = 10;
		look(make("bosstitan", mesh, Vector3.zero));
		bosstextures skins = body.AddComponent<bosstextures>();
		skins.textures = new Texture2D[8];
		art(skins);
		Component b = body.AddComponent(script);
		set(b, "hitsToDestroy", 3);
		set(b, "speed", 2f);
		set(b, "lazzers", lazzers);
		set(b, "lazzersPreparation", lazzersPreparation);
		set(b, "lazerDuration", lazerDuration);
		set(b, "popEffect", popEffect);
		set(b, "forcefield", forcefield);
		set(b, "goToPop", enemyPrefab);
		set(b, "goPopTimer", 8f);
		// Runs after the set calls, so only the art fields still empty get placeholders.
		art(b);
		if (n == 2)
		{
			((boss2)b).TPPositions = new[] { new Vector3(15, 0, 15), new Vector3(6, 0, 16), new Vector3(16, 0, 6), new Vector3(10, 0, 10) };
			GameObject back = look(make("backColliderCheck", body, new Vector3(0, 0, -1)));
			back.AddComponent<Animation>();
		}
		// Bosses 3 and 7 get two switches, at (6, 0, 19) and (16, 0, 19).
		if (n == 3 || n == 7)
			for (int i = 0; i < 2; i++)
			{
				GameObject s = box(make("Switch" + (i + 1), null, new Vector3(6 + 10 * i, 0, 19)), true);
				s.tag = "switch";
				look(make("light", s, Vector3.zero));
				art(s.AddComponent<switchBlock>());
			}
		// Two guards at x 17 and 13 (15 + 2 × (1 − 2i) for i = 0, 1), one on each side of the boss
		// at x 15, each following the boss as its target.
		if (n == 3)
			for (int i = 0; i < 2; i++)
			{
				// The ball turns back from a guard as from a wall cell.
				GameObject guard = box(make("Guard" + (i + 1), null, new Vector3(15 + 2 * (1 - 2 * i), 0, 15)), true);
				guard.tag = "wall";
				guard.AddComponent<defensiveBlock>().target = body;
			}
		if (n == 6)
		{
			GameObject popped = box(asset("popedBlock", "collidable"), true);
			// The block boss 6 pops is written into the grid as value 1, but it gets no repop
			// delay.
			popped.AddComponent<block>().blockType = 1;
			((boss6)b).blockToPop = popped;
		}
		if (n == 7)
		{
			((boss7)b).flyEffect = effect("flyEffect", 100);
			((boss7)b).flyEffect.AddComponent<Animation>();
		}
		// The phases are made with a null next because each points to one made after it; once all
		// three exist, the chain runs first, second, last, and last points to itself.
		if (n == 8)
		{
			boss8 first = (boss8)b;
			boss8 second = phase("boss8-phase1", null);
			boss8 last = phase("boss8-phase2", null);
			last.nextBoss = last.gameObject;
			second.nextBoss = last.gameObject;
			first.isMoving = first.isShootingLazzers = first.destroyBlocks = true;
			first.nextBoss = second.gameObject;
		}
	}

	/// <summary>A boss 8 of a later phase: chases and shoots like the first.</summary>
	static boss8 phase(string name, GameObject next)
	{
		GameObject p = box(asset(name, "boss"), false);
		p.AddComponent<Rigidbody>();
		clips(make("Boss", p, Vector3.zero), "activate", "idle", "walk", "degats", "destruction", "laser");
		boss8 b = art(p.AddComponent<boss8>());
		// Each later phase falls to a single hit.
		b.hitsToDestroy = 1;
		b.speed = 2;
		b.isMoving = b.isShootingLazzers = b.destroyBlocks = true;
		b.lazzers = lazzers;
		b.lazzersPreparation = lazzersPreparation;
		b.lazerDuration = lazerDuration;
		b.nextBoss = next;
		return b;
	}

	static void set(object target, string field, object value)
	{
		// Looks only for public instance fields; a field the boss class lacks is passed over
		// without error.
		FieldInfo f = target.GetType().GetField(field);
		if (f != null)
			f.SetValue(target, f.FieldType == typeof(int) ? Convert.ToInt32(value) : value);
	}

	// ---- menus, comics, credits ----

	static void menus()
	{
		mainCamera(new Vector3(0, 1, -10));
		menu m = make("menu").AddComponent<menu>();
		m.flags = new Texture2D[5];
		m.changeCountry = true;
		art(m);
		look(make("Background")).AddComponent<TextureScroller>().ScrollHorizontal = true;
		// Difficulty items at x 8 and 12, naming by string the levelManager and menu methods they
		// call.
		difficulty("DifficultyItemEasy", "setDifficultyEasy", "displayWorldsEasy", 8);
		difficulty("DifficultyItemHard", "setDifficultyHard", "displayWorldsHard", 12);
		for (int w = 1; w <= 8; w++)
		{
			// World tiles sit at x 15 to 22 and level tiles at x 25 to 35.
			GameObject tile = box(make("World" + w, null, new Vector3(14 + w, 0, 0)), false);
			tile.tag = "menuWorldItem";
			tile.AddComponent<menuWorldItem>().worldToLoad = w;
			tile.AddComponent<SpinOnMouseOver>();
			art(look(make("Cube" + w, tile, Vector3.zero)).AddComponent<menuActiveUnactiveShader>());
			menuWorldPlaneItem plane = look(make("Plane" + w, tile, Vector3.zero)).AddComponent<menuWorldPlaneItem>();
			plane.worldNum = w;
			art(plane);
			GameObject text = look(make("Text" + w, tile, Vector3.zero));
			text.AddComponent<TextMesh>();
			text.AddComponent<menuWorldText>().worldNum = w;
			GameObject sparks = make("Particles" + w, tile, Vector3.zero);
			sparks.AddComponent<ParticleRenderer>();
			tile.AddComponent<ParticleController>().particlesToControlTab = new[] { sparks.AddComponent<ParticleEmitter>() };
		}
		for (int l = 1; l <= 11; l++)
		{
			string n = l == 11 ? "Boss" : l.ToString();
			GameObject tile = box(make("Level" + n, null, new Vector3(24 + l, 0, 0)), false);
			tile.tag = "menuLevelitem";
			// Tile 11 is the boss tile: it starts level 1000 and has neither a level plane nor a
			// lives plane.
			tile.AddComponent<menuLevelItem>().levelToStart = l == 11 ? 1000 : l;
			art(look(make("LevelCube" + n, tile, Vector3.zero)).AddComponent<menuActiveUnactiveShader>());
			if (l == 11)
				continue;
			menuLevelPlane plane = box(make("LevelPlane" + n, tile, Vector3.zero), false).AddComponent<menuLevelPlane>();
			plane.levelNum = l;
			art(plane);
			menuLevelPlaneLives lives = box(make("LevelLives" + n, tile, Vector3.zero), false).AddComponent<menuLevelPlaneLives>();
			lives.levelNum = l;
			art(lives);
		}
	}

	static void difficulty(string name, string levelManagerCall, string menuCall, float x)
	{
		menuDifficultyItem item = box(make(name, null, new Vector3(x, 0, 0)), false).AddComponent<menuDifficultyItem>();
		item.lvlMngMethodToCall = levelManagerCall;
		item.menuMethodToCall = menuCall;
		art(item);
	}

	static void comic()
	{
		GameObject camera = mainCamera(new Vector3(0, 0, -10));
		bdViewerCam viewer = camera.AddComponent<bdViewerCam>();
		viewer.pagesEN = new Texture2D[2];
		viewer.pagesFR = new Texture2D[2];
		viewer.pagesDE = new Texture2D[2];
		viewer.pagesIT = new Texture2D[2];
		viewer.pagesES = new Texture2D[2];
		// Each language gets two blank pages, filled by art; the page breaks are at 2 and 4.
		viewer.pagesBreak = new[] { 2, 4 };
		art(viewer);
		for (int i = 0; i < 4; i++)
			make("wp" + i, null, new Vector3(5 * i, 0, -10));
		look(make("page1", null, Vector3.zero));
		// The second page starts at x 10, fully transparent (alpha 0).
		look(make("page2", null, new Vector3(10, 0, 0))).renderer.material.color = new Color(1, 1, 1, 0);
	}

	static void credits()
	{
		mainCamera(new Vector3(0, 0, -10));
		GameObject roll = look(make("credits"));
		// Turned so that moving back along its forward axis takes it up.
		roll.transform.rotation = Quaternion.Euler(90, 0, 0);
		roll.AddComponent<moveUp>();
		GameObject confetti = make("confetti", null, new Vector3(0, 5, 0));
		confetti.AddComponent<MeshParticleRendererMT>();
		Mesh quad = new Mesh();
		// A unit square centred on its origin, drawn as the two triangles 0-1-2 and 0-2-3.
		quad.vertices = new[] { new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, -0.5f, 0), new Vector3(0.5f, 0.5f, 0), new Vector3(-0.5f, 0.5f, 0) };
		quad.uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) };
		quad.triangles = new[] { 0, 1, 2, 0, 2, 3 };
		confetti.GetComponent<MeshParticleRendererMT>().particleMesh = quad;
		ParticleEmitter emitter = confetti.GetComponent<ParticleEmitter>();
		emitter.maxEnergy = 2;
		emitter.maxEmission = 3;
		// Two starting particles: one of size 1 at (0, 5, 0), and one of size 0.5 at (2, 6, 0)
		// turned 90.
		emitter.particles = new[] { new Particle { position = new Vector3(0, 5, 0), size = 1 }, new Particle { position = new Vector3(2, 6, 0), size = 0.5f, rotation = 90 } };
	}
}
