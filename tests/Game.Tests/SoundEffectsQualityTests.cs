// Tests of sound and music, cloth, visual effects and graphics quality.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SoundEffectsQualityTests {
	static AudioSource channel(int i) { return SoundManager.obj.GetComponents<AudioSource>()[i]; }
	static AudioSource channel(ChannelType type) { return channel((int)type); }

	static T make<T>(string name, string tag = "Untagged") where T : Component {
		GameObject go = new GameObject(name);
		go.tag = tag;
		return go.AddComponent<T>();
	}

	// The level's relax music fades into the main theme when play starts and goes on into the next
	// scene; the win theme comes at once, unlooped.
	[Fact]
	public void MusicFadesToTheMainThemeAndGoesOnIntoTheNextScene() {
		Host.Reset();
		Scenes.canvas();
		SoundManager.obj.playRelaxMusic(false);
		SoundManager.obj.playAmbienceTheme();
		AudioSource music = channel(3), ambience = channel(ChannelType.Ambience);
		Host.Frame();
		Assert.Equal("RelaxMusic", music.clip.name);
		Assert.True(music.isPlaying && music.loop && ambience.isPlaying);
		Assert.Equal(0.7f, music.volume, 3);
		SoundManager.obj.playMainTheme();
		Host.Run(0.25f);
		Assert.Equal("RelaxMusic", music.clip.name);
		Assert.InRange(music.volume, 0.3f, 0.4f);
		Host.Run(0.3f);
		Assert.Equal("MainTheme", music.clip.name);
		Assert.InRange(music.volume, 0f, 0.2f);
		Host.Run(0.5f);
		Assert.Equal(0.7f, music.volume, 3);

		Host.scenes[2] = () => { };
		Application.LoadLevel(2);
		Host.Frame();
		Assert.True(music.isPlaying);
		Assert.Equal("MainTheme", music.clip.name);
		Assert.False(ambience.isPlaying);
		SoundManager.obj.playWinTheme();
		Assert.Equal("WinTheme", music.clip.name);
		Assert.False(music.loop);
		Assert.Empty(Host.exceptions);
	}

	// A one-shot plays its clip (shortened by pitch) on the real clock, paused or not; a looped sound replaces the
	// channel's sound until stopped; a muted channel stays muted till the next scene; muting the sound leaves the music
	// and back; an unknown name is reported.
	[Fact]
	public void ChannelsPlayOneShotsLoopsAndMutes() {
		Host.Reset();
		SoundManager sm = SoundManager.obj;
		Time.timeScale = 0f;
		sm.playAudio("Collect", ChannelType.Support, 0.3f, null, 2f);
		Host.Run(0.4f);
		Assert.True(sm.isChannelPlaying(ChannelType.Support));
		Host.Run(0.2f);
		Assert.False(sm.isChannelPlaying(ChannelType.Support));
		Time.timeScale = 1f;

		sm.playLoopedAudio("ScoreCounter", ChannelType.Support, 0.5f);
		Host.Run(2f);
		Assert.True(sm.isChannelPlaying(ChannelType.Support));
		Assert.Equal(0.5f, channel(ChannelType.Support).volume);
		sm.stopPlayer(ChannelType.Support);
		Assert.False(sm.isChannelPlaying(ChannelType.Support));

		sm.playLoopedAudio("Underwater", ChannelType.Ambience, 0.3f);
		sm.playAmbienceTheme();
		Assert.Equal("AmbienceTheme", channel(ChannelType.Ambience).clip.name);
		sm.mutePlayer(ChannelType.Ambience);
		Host.Frame();
		Assert.True(channel(ChannelType.Ambience).mute && channel(ChannelType.Ambience).isPlaying);

		sm.playMainTheme();
		sm.muteSound();
		Host.Frame();
		Assert.True(channel(ChannelType.Default).mute);
		Assert.False(channel(3).mute);
		sm.unMuteSound();
		sm.muteMusic();
		Host.Frame();
		Assert.True(channel(3).mute);
		Assert.False(channel(ChannelType.Default).mute);

		Host.scenes[1] = () => { };
		Host.LoadLevel(1);
		Host.Frame();
		Assert.False(channel(ChannelType.Ambience).mute || channel(ChannelType.Ambience).isPlaying);

		sm.playAudio("Nope");
		Assert.Contains("No sound clip named Nope", Host.log);
	}

	// Walking into an ambience zone eases the ambience to the zone's volume and leaving eases it
	// back to full; the camera counts instead of the player when the zone says so.
	[Fact]
	public void AmbienceZoneEasesTheVolume() {
		Host.Reset();
		SoundManager.obj.playAmbienceTheme();
		AmbienceVolChange zone = make<AmbienceVolChange>("Cave");
		zone.volume = 0.2f;
		zone.durationIn = 1f;
		zone.durationOut = 0.5f;
		Collider hero = make<BoxCollider>("Player", "Player"), cam = make<BoxCollider>("Camera", "MainCamera");
		zone.SendMessage("OnTriggerEnter", cam);
		Host.Run(0.5f);
		Assert.Equal(1f, channel(ChannelType.Ambience).volume);
		zone.SendMessage("OnTriggerEnter", hero);
		Host.Run(0.5f);
		Assert.InRange(channel(ChannelType.Ambience).volume, 0.55f, 0.65f);
		Host.Run(0.6f);
		Assert.Equal(0.2f, channel(ChannelType.Ambience).volume, 3);
		zone.SendMessage("OnTriggerExit", hero);
		Host.Run(0.6f);
		Assert.Equal(1f, channel(ChannelType.Ambience).volume, 3);
		zone.ambientWithCamera = true;
		zone.SendMessage("OnTriggerEnter", hero);
		Host.Frame();
		Assert.Equal(1f, channel(ChannelType.Ambience).volume, 3);
	}

	// A level's sound object plays its clip at its volume times the sound volume and is silenced
	// while the game is paused unless it ignores mute; playSound plays it after its delay; the player's
	// voice plays by chance and not over itself.
	[Fact]
	public void SoundObjectsPlayByMessageAndMute() {
		Host.Reset();
		GlobalVariables.soundVolume = 0.5f;
		SoundObject rock = make<SoundObject>("Rock");
		rock.clipName = "Fall";
		rock.volume = 0.8f;
		playSound trigger = make<playSound>("Trigger");
		trigger.soundObject = rock;
		trigger.playDelay = 0.5f;
		AudioSource source = rock.GetComponent<AudioSource>();
		trigger.SendMessage("turnOn");
		Host.Run(0.4f);
		Assert.False(source.isPlaying);
		Host.Run(0.2f);
		Assert.True(source.isPlaying);
		Assert.Equal("Fall", source.clip.name);
		Assert.Equal(0.4f, source.volume, 3);
		SoundObject.mute = true;
		Host.Frame();
		Assert.True(source.mute);
		rock.ignoreMute = true;
		Host.Frame();
		Assert.False(source.mute);
		rock.SendMessage("stopAudio");
		Assert.False(source.isPlaying);

		SoundPlayer voice = make<SoundPlayer>("Voice");
		voice.chancePlayAudio(0, PlayerEmotions.Jump.ToString());
		Assert.False(voice.GetComponent<AudioSource>().isPlaying);
		voice.chancePlayAudio(100, PlayerEmotions.Jump.ToString());
		Assert.Equal("Jump", voice.GetComponent<AudioSource>().clip.name);
		Assert.True(voice.GetComponent<AudioSource>().mute);
		Host.Run(0.5f);
		voice.chancePlayAudio(100, PlayerEmotions.Fall.ToString());
		Assert.Equal("Jump", voice.GetComponent<AudioSource>().clip.name);
	}

	static SoundPack pack(SoundSetName name, AudioClip clip) {
		SoundSet set = new SoundSet();
		set.name = name;
		set.clips = new[] { clip };
		SoundPack p = new SoundPack();
		p.soundSets = new[] { set };
		return p;
	}

	// The player's footsteps take their sound from the ground's physic material (a NoFriction
	// material shares its set, others fall back to def, here missing) at most every 0.33 s; one landing
	// sounds until reset; a cave trigger switches the reverb on and off.
	[Fact]
	public void FootstepsFollowTheGroundMaterial() {
		Host.Reset();
		Scenes.canvas();
		GameObject hero = new GameObject("Player");
		AudioReverbFilter reverb = hero.AddComponent<AudioReverbFilter>();
		reverb.enabled = false;
		PlayerSoundController sound = hero.AddComponent<PlayerSoundController>();
		AudioClip step = Resources.Load<AudioClip>("Sounds/Landing");
		sound.footsteps = pack(SoundSetName.stone, step);
		sound.landing = pack(SoundSetName.def, step);
		AudioSource source = hero.GetComponent<AudioSource>();
		Aura feet = make<Aura>("GroundAura");
		Collider floor = make<BoxCollider>("Floor", "Ground");
		floor.sharedMaterial = new PhysicMaterial();
		floor.sharedMaterial.name = "StoneNoFriction";
		Host.Run(0.4f);
		feet.SendMessage("OnTriggerStay", floor);
		sound.playFootstep(feet.getMaterialName());
		Assert.True(source.isPlaying);
		source.Stop();
		Host.Run(0.2f);
		sound.playFootstep(feet.getMaterialName());
		Assert.False(source.isPlaying);
		Host.Run(0.2f);
		floor.sharedMaterial.name = "Wood";
		feet.SendMessage("OnTriggerStay", floor);
		sound.playFootstep(feet.getMaterialName());
		Assert.False(source.isPlaying);

		sound.playLanding("Wood");
		source.Stop();
		sound.playLanding("Wood");
		Assert.False(source.isPlaying);
		sound.resetLanding();
		sound.playLanding("Wood");
		Assert.True(source.isPlaying);

		Collider cave = make<BoxCollider>("Cave", "Cave");
		hero.SendMessage("OnTriggerStay", cave);
		Assert.True(reverb.enabled);
		hero.SendMessage("OnTriggerExit", cave);
		Assert.False(reverb.enabled);
	}

	// The level's cloth rests while the game is paused and moves again after.
	[Fact]
	public void ClothRestsWhilePaused() {
		Host.Reset();
		InteractiveCloth flag = make<InteractiveCloth>("Flag");
		flag.gameObject.AddComponent<ClothController>().cloth = new[] { flag };
		Host.Frame();
		Assert.True(flag.enabled);
		Time.timeScale = 0f;
		Host.Frame();
		Assert.False(flag.enabled);
		Time.timeScale = 0.3f;
		Host.Frame();
		Assert.True(flag.enabled);
	}

	// The player running through pushes the cloth: a ClothForce trigger with its own force at its
	// marker, ClothTear and Test with the player's velocity scaled up at the player; other tags don't.
	[Fact]
	public void PlayerPushesTheCloth() {
		Host.Reset();
		InteractiveCloth cloth = make<InteractiveCloth>("Curtain");
		ClothForce gust = make<ClothForce>("Gust");
		gust.cloth = cloth;
		gust.force = new Vector3(0f, 3f, 0f);
		gust.position = new GameObject("Marker").transform;
		gust.position.position = new Vector3(0f, 2f, 5f);
		ClothTear tear = make<ClothTear>("Tear");
		tear.cloth = cloth;
		Test test = make<Test>("Test");
		test.cloth = cloth;
		test.velocityMultiplier = 10f;
		Collider crate = make<BoxCollider>("Crate"), hero = make<BoxCollider>("Hero", "Player");
		hero.gameObject.AddComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 4f);
		hero.transform.position = new Vector3(0f, 1f, 6f);
		foreach(Component c in new Component[] { gust, tear, test }) {
			c.SendMessage("OnTriggerEnter", crate);
			c.SendMessage("OnTriggerEnter", hero);
		}
		Assert.Equal(3, cloth.forces.Count);
		Assert.Equal(new Vector3(0f, 3f, 0f), cloth.forces[0].force);
		Assert.Equal(new Vector3(0f, 2f, 5f), cloth.forces[0].position);
		Assert.Equal(7f, cloth.forces[0].radius);
		Assert.Equal(new Vector3(0f, 0f, 2000f), cloth.forces[1].force);
		Assert.Equal(new Vector3(0f, 0f, 40f), cloth.forces[2].force);
		Assert.Equal(hero.transform.position, cloth.forces[2].position);
	}

	// The start's scene 0 with a quality switcher on its canvas over objects named by quality, sorted
	// and hidden as the editor saved them.
	static Dictionary<string, GameObject> qualityScene() {
		Dictionary<string, GameObject> objs = new Dictionary<string, GameObject>();
		Scenes.start();
		Action start = Host.scenes[0];
		Host.scenes[0] = () => {
			start();
			GameObject canvas = GameObject.Find("Canvas");
			foreach(string n in new[] { "Glow_LowRes", "Glow_MidRes", "Glow_HighRes", "Rays_MidHighRes", "Fog_NoAndroid", "Logo" }) {
				objs[n] = new GameObject(n);
				objs[n].transform.parent = canvas.transform;
			}
			canvas.AddComponent<QualityObjectSwitcher>().collectItems();
		};
		return objs;
	}

	static string shown(Dictionary<string, GameObject> objs) {
		List<string> on = new List<string>();
		foreach(KeyValuePair<string, GameObject> o in objs)
			if(o.Value.activeSelf) on.Add(o.Key);
		return string.Join(" ", on);
	}

	// The quality level saved in the options shows the objects of that level once the level is made.
	[Fact]
	public void SavedQualityShowsItsObjects() {
		Dictionary<string, GameObject> objs = qualityScene();
		DB.setQualityLevel(3);
		Host.LoadLevel(0);
		Host.Run(1f);
		Assert.Equal(0, Application.loadedLevel);
		Assert.Equal("Glow_HighRes Rays_MidHighRes Logo", shown(objs));
		Assert.Equal(3, GlobalVariables.quality);
		Assert.Empty(Host.exceptions);
	}

	// Level 1 shows the _LowRes objects, 2 the _MidRes and _MidHighRes ones (3 is in
	// SavedQualityShowsItsObjects); _NoAndroid ones stay hidden, others are left alone. The options keep a level of
	// at least 1; with none saved the default is UberMind's 2.
	[Fact]
	public void QualityLevelsPickTheirObjects() {
		Dictionary<string, GameObject> objs = qualityScene();
		Host.LoadLevel(0);
		Assert.Equal("Logo", shown(objs));
		QualityObjectSwitcher.obj.setLevelQuality(1);
		Assert.Equal("Glow_LowRes Logo", shown(objs));
		Host.LoadLevel(0);
		QualityObjectSwitcher.obj.setLevelQuality(2);
		Assert.Equal("Glow_MidRes Rays_MidHighRes Logo", shown(objs));

		UberMind.init();
		Assert.Equal(2, DB.getQualityLevel());
		DB.setQualityLevel(0);
		Assert.Equal(1, DB.getQualityLevel());
	}

	// Time spent under 40 fps divides the emission of the level's particles of the current quality
	// (and the common ones) by 5, time under 50 fps by 2; a system under 5 a second is switched off.
	// The cut is kept for the level and made again when it is loaded anew.
	[Fact]
	public void SlowFramesThinTheParticles() {
		Host.Reset();
		Dictionary<string, ParticleSystem> ps = new Dictionary<string, ParticleSystem>();
		Host.scenes[4] = () => {
			Scenes.canvas();
			GameObject level = new GameObject("Level");
			foreach(string n in new[] { "Sparks_MidRes", "Dust", "Smoke_HighRes" }) {
				ps[n] = make<ParticleSystem>(n);
				ps[n].transform.parent = level.transform;
			}
			ps["Sparks_MidRes"].emissionRate = 20f;
			ps["Dust"].emissionRate = 50f;
			ps["Smoke_HighRes"].emissionRate = 30f;
			level.AddComponent<ParticleQuality>().collectItems();
		};
		Host.LoadLevel(4);
		UberMind mind = UberMind.instance;
		Host.Run(2.6f, 1f / 30f);
		Assert.False(ps["Sparks_MidRes"].gameObject.activeSelf);
		Assert.Equal(10f, ps["Dust"].emissionRate);
		Assert.Equal(30f, ps["Smoke_HighRes"].emissionRate);
		Assert.Equal(5f, mind.getParticleQualityForLevel(4));
		Host.Run(2.5f, 1f / 45f);
		Assert.Equal(5f, ps["Dust"].emissionRate);
		Assert.Equal(10f, mind.getParticleQualityForLevel(4));

		Host.LoadLevel(4);
		Host.Frame();
		Assert.Equal(5f, ps["Dust"].emissionRate);
		Assert.Equal(10f, mind.getParticleQualityForLevel(4));
		Assert.Empty(Host.exceptions);
	}

	// What a material was given under a property the scripts only write (a texture, a texture's offset).
	static object prop(Material m, string key) {
		object v;
		((Dictionary<string, object>)typeof(Material).GetField("props", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(m)).TryGetValue(key, out v);
		return v;
	}

	// Textures scroll with game time: AnimateBump on its material slot at speed/100 a second with
	// the axes swapped, the normal and glow maps together; water scrolls its surface and foam;
	// caustics cycle their frames on the projector at their fps and wrap. Water colours its vertices
	// by the depth of the solid ground under them.
	[Fact]
	public void TexturesScrollAndWaterShowsDepth() {
		Host.Reset();
		MeshRenderer rock = make<MeshRenderer>("Rock");
		rock.materials = new[] { new Material(), new Material() };
		AnimateBump bump = rock.gameObject.AddComponent<AnimateBump>();
		bump.isNormal = bump.wihIllumin = true;
		Mesh surface = new Mesh();
		surface.vertices = new[] { Vector3.zero, new Vector3(5f, 0f, 0f) };
		surface.normals = new[] { Vector3.up, Vector3.up };
		MeshFilter water = make<MeshFilter>("Water");
		water.sharedMesh = surface;
		water.gameObject.AddComponent<MeshRenderer>();
		water.gameObject.AddComponent<WaterMove>();
		BoxCollider bottom = make<BoxCollider>("Bottom"), fish = make<BoxCollider>("Fish");
		bottom.transform.position = new Vector3(0f, -0.7f, 0f);
		fish.isTrigger = true;
		Projector projector = make<Projector>("Caustics");
		Texture2D[] frames = { new Texture2D(1, 1), new Texture2D(1, 1) };
		Caustics caustics = projector.gameObject.AddComponent<Caustics>();
		caustics.frames = frames;
		caustics.fps = 10f;
		Host.Frame();
		Assert.Same(frames[0], prop(projector.material, "_ShadowTex"));
		Color[] colors = water.mesh.colors;
		Assert.Equal(0.4f, colors[0].a, 3);
		Assert.Equal(0.2f, colors[0].b, 3);
		Assert.Equal(Color.blue, colors[1]);
		Host.Run(0.1f);
		Assert.Same(frames[1], prop(projector.material, "_ShadowTex"));
		Host.Run(0.1f);
		Assert.Same(frames[0], prop(projector.material, "_ShadowTex"));
		Host.Run(0.3f);
		float t = Time.time;
		Material m = rock.materials[1];
		Assert.Equal(new Vector2(t * 6f / 100, t * 8f / 100), (Vector2)prop(m, "_BumpMap.offset"));
		Assert.Equal(prop(m, "_BumpMap.offset"), prop(m, "_Illum.offset"));
		Assert.Equal(new Vector2(0f, t * 0.1f), water.renderer.sharedMaterial.mainTextureOffset);
		Assert.Equal(new Vector2(t * 0.05f * 2, t * 0.05f * 2), (Vector2)prop(water.renderer.sharedMaterial, "_Foam.offset"));
	}

	// Switched on, AnimateDistortion eases its renderer's distortion to the end value over its
	// duration; leaving a fog zone forward fades the fog to the zone's, leaving it backward fades it
	// back; a lightmap switch sets its objects' lightmaps at Start and flips them when switched; a light
	// ramps from its minimum to its maximum intensity on each entry.
	[Fact]
	public void EffectsEaseAndSwitch() {
		Host.Reset();
		float distance = RenderSettings.fogStartDistance;
		Color colour = RenderSettings.fogColor;
		AnimateDistortion heat = make<MeshRenderer>("Heat").gameObject.AddComponent<AnimateDistortion>();
		heat.duration = 2f;
		FogTransition fog = make<FogTransition>("FogZone");
		fog.newColor = Color.black;
		Rigidbody hero = make<Rigidbody>("Hero", "Player");
		hero.isKinematic = true;
		Collider body = hero.gameObject.AddComponent<BoxCollider>();
		LightmapObjectController lights = make<LightmapObjectController>("Lights");
		MeshRenderer wall = make<MeshRenderer>("Wall");
		LightmapObject lit = new LightmapObject();
		lit.obj = wall.gameObject;
		lit.valueActive = 2;
		lit.valueUnactive = 5;
		lights.objs = new[] { lit };
		Host.Frame();
		Assert.Equal(5, wall.lightmapIndex);
		lights.SendMessage("turnOn");
		Assert.Equal(2, wall.lightmapIndex);
		lights.SendMessage("turnOff");
		Assert.Equal(5, wall.lightmapIndex);

		heat.SendMessage("turnOn");
		hero.velocity = Vector3.forward;
		fog.SendMessage("OnTriggerExit", body);
		Host.Run(1f);
		Assert.InRange(heat.renderer.sharedMaterial.GetFloat("_BumpAmt"), 4.5f, 5.5f);
		Assert.Equal((6f + distance) / 2, RenderSettings.fogStartDistance, 0);
		Host.Run(1.1f);
		Assert.Equal(0f, heat.renderer.sharedMaterial.GetFloat("_BumpAmt"));
		Assert.Equal(6f, RenderSettings.fogStartDistance);
		Assert.Equal(Color.black, RenderSettings.fogColor);
		hero.velocity = Vector3.back;
		fog.SendMessage("OnTriggerExit", body);
		Host.Run(2.1f);
		Assert.Equal(distance, RenderSettings.fogStartDistance);
		Assert.Equal(colour, RenderSettings.fogColor);

		Light lamp = make<Light>("Lamp");
		dynamicLightIntens ramp = lamp.gameObject.AddComponent<dynamicLightIntens>();
		ramp.lightObj = lamp;
		ramp.maxIntens = 2f;
		Host.Frame();
		for(int i = 0; i < 2; i++) {
			ramp.SendMessage("OnTriggerEnter", body);
			Host.Run(2f);
			Assert.InRange(lamp.intensity, 1.9f, 2.01f);
		}
	}

	// A torch's light flickers within its range every 0.1 s; a shaking object drifts for its shake
	// time of real time, paused or not; an oil bubble rises to just under a bubbling vertex of the oil,
	// bursts into particles for their lifetime, then rises again.
	[Fact]
	public void TorchFlickersShakesDriftAndOilBubbles() {
		Host.Reset();
		Light flame = make<Light>("Point light");
		flame.transform.parent = new GameObject("Torch").AddComponent<Torch>().transform;
		SceneShakeObj quake = make<SceneShakeObj>("Pillar");
		quake.playOnStart = true;
		quake.shakeTime = 0.1f;
		MeshFilter oilMesh = make<MeshFilter>("Oil");
		oilMesh.sharedMesh = new Mesh();
		oilMesh.sharedMesh.vertices = new[] { new Vector3(1f, 0f, 0f), new Vector3(3f, 0f, 0f) };
		oilMesh.sharedMesh.colors = new[] { Color.red, Color.black };
		OIL oil = oilMesh.gameObject.AddComponent<OIL>();
		OILBubble bubble = make<OILBubble>("Bubble");
		bubble.oil = oil;
		bubble.surface = make<MeshRenderer>("Surface");
		bubble.particles = make<ParticleSystem>("Burst");
		bubble.particles.startLifetime = 10f;
		Time.timeScale = 0f;
		Host.Run(0.2f);
		Assert.NotEqual(Vector3.zero, quake.transform.position);
		Vector3 drifted = quake.transform.position;
		Host.Run(0.2f);
		Assert.Equal(drifted, quake.transform.position);
		Time.timeScale = 1f;
		List<float> glow = new List<float>();
		for(int i = 0; i < 5; i++) {
			Host.Run(0.1f);
			Assert.InRange(flame.intensity, 1f, 1.2f);
			glow.Add(flame.intensity);
		}
		Assert.Equal(5, new HashSet<float>(glow).Count);

		while(bubble.surface.enabled && Time.time < 8f)
			Host.Frame();
		Assert.Equal(new Vector3(1f, -0.1f, 0f), bubble.transform.position);
		Assert.InRange(bubble.transform.localScale.x, 0.4f, 0.8f);
		Assert.False(bubble.surface.enabled);
		Assert.True(bubble.particles.isPlaying);
		Host.Run(10.2f);
		Assert.False(bubble.surface.enabled);
		Host.Run(0.2f);
		Assert.True(bubble.surface.enabled);
		Assert.True(bubble.transform.localScale.x < 0.1f && bubble.transform.position.y < -0.1f);
	}

	static Collision hit(Collider c, Vector3 at) {
		return new Collision { collider = c, contacts = new[] { new ContactPoint { point = at } } };
	}

	// A hit spawns a copy of the object's dust where it was hit; a heavy object makes dust only
	// once armed and only on the ground, the first time (a dynamic one a copy at each contact), and its
	// quality dust only in the children the quality left shown; a sand patch puffs and sounds when the
	// player steps in, the sound stopping after its time, once if so set.
	[Fact]
	public void HitsAndStepsMakeDust() {
		Host.Reset();
		Collider ground = make<BoxCollider>("Ground", "Ground"), crate = make<BoxCollider>("Crate");
		HitParticle wall = make<HitParticle>("Wall");
		make<ParticleSystem>("Dust").transform.parent = wall.transform;
		HeavyObj stone = make<HeavyObj>("Stone");
		stone.particles = make<ParticleSystem>("Dust");
		stone.dynamicHeavy = true;
		stone.qualityParticles = make<QualityObjects>("QualityDust");
		ParticleSystem shown = make<ParticleSystem>("Dust_HighRes"), hidden = make<ParticleSystem>("Dust_LowRes");
		shown.transform.parent = hidden.transform.parent = stone.qualityParticles.transform;
		hidden.gameObject.SetActive(false);
		PlayParticles sand = make<PlayParticles>("Sand");
		sand.once = true;
		ParticleSystem puff = sand.gameObject.AddComponent<ParticleSystem>();
		sand.sandSound = make<SoundObject>("SandSound");
		sand.sandSound.clipName = "Landing";
		sand.sandSound.loop = true;
		AudioSource rustle = sand.sandSound.GetComponent<AudioSource>();
		Host.Frame();

		wall.SendMessage("OnCollisionEnter", hit(crate, new Vector3(0f, 2f, 0f)));
		GameObject copy = GameObject.Find("Dust(Clone)");
		Assert.Equal(new Vector3(0f, 2f, 0f), copy.transform.position);
		Assert.True(copy.GetComponent<ParticleSystem>().isPlaying);
		copy.name = "Spent";

		stone.SendMessage("OnCollisionEnter", hit(ground, Vector3.one));
		stone.SendMessage("OnTriggerEnter", ground);
		Assert.Null(GameObject.Find("Dust(Clone)"));
		Assert.False(shown.isPlaying);
		stone.SendMessage("CanParticle");
		stone.SendMessage("OnCollisionEnter", hit(crate, Vector3.one));
		Assert.Null(GameObject.Find("Dust(Clone)"));
		stone.SendMessage("OnCollisionEnter", hit(ground, Vector3.one));
		Assert.Equal(Vector3.one, GameObject.Find("Dust(Clone)").transform.position);
		stone.SendMessage("OnTriggerEnter", ground);
		Assert.True(stone.particles.isPlaying && shown.isPlaying);
		Assert.False(hidden.isPlaying);
		GameObject.Find("Dust(Clone)").name = "Spent";
		stone.SendMessage("OnCollisionEnter", hit(ground, Vector3.one));
		Assert.Null(GameObject.Find("Dust(Clone)"));

		sand.SendMessage("OnTriggerEnter", crate);
		Assert.False(puff.isPlaying);
		Collider hero = make<BoxCollider>("Hero", "Player");
		sand.SendMessage("OnTriggerEnter", hero);
		Host.Run(1.9f);
		Assert.True(puff.isPlaying && rustle.isPlaying);
		Host.Run(0.2f);
		Assert.False(rustle.isPlaying);
		puff.Stop();
		sand.SendMessage("OnTriggerEnter", hero);
		Assert.False(puff.isPlaying);
	}

	// Each background layer gets a copy one tile further on, moves against the camera at its
	// speed, and once a tile has passed a whole tile width the two leapfrog; a random layer shows one
	// of its pieces in each tile.
	[Fact]
	public void BackgroundLayersFollowTheCamera() {
		Host.Reset();
		Camera cam = make<Camera>("Camera", "MainCamera");
		Transform holder = new GameObject("Backgrounds").transform;
		holder.rotation = Quaternion.Euler(0f, -90f, 0f);
		FonObj layer = new FonObj();
		layer.fon = new GameObject("Dunes").transform;
		layer.fon.parent = holder;
		layer.speed = 0.5f;
		layer.isRandom = true;
		for(int i = 0; i < 2; i++)
			make<SpriteRenderer>("Dune" + i).transform.parent = layer.fon;
		layer.fon.GetChild(0).GetComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(100, 100), new Rect(0f, 0f, 100f, 100f), new Vector2(0.5f, 0.5f));
		make<BackgroundController>("Background").fons = new[] { layer };
		Host.Frame();
		Assert.Equal(2f, layer.fonCopy.position.z, 3);
		Assert.Same(holder, layer.fonCopy.parent);
		foreach(Transform tile in new[] { layer.fon, layer.fonCopy })
			Assert.NotEqual(tile.GetChild(0).gameObject.activeSelf, tile.GetChild(1).gameObject.activeSelf);
		for(int i = 0; i < 30; i++) {
			cam.transform.position += new Vector3(0f, 0f, 0.1f);
			Host.Frame();
		}
		Assert.Equal(-1.5f, layer.fon.position.z, 3);
		Assert.Equal(0.5f, layer.fonCopy.position.z, 3);
		for(int i = 0; i < 20; i++) {
			cam.transform.position += new Vector3(0f, 0f, 0.1f);
			Host.Frame();
		}
		Assert.Equal(-0.5f, layer.fonCopy.position.z, 3);
		Assert.Equal(1.5f, layer.fon.position.z, 3);
	}
}
