/*
 * Builds world 3 props during a session and steps them through bird entries, collisions, messages
 * sent by name and timed waits, checking each expected state. The local Thing is a member of this
 * class, so C# binds calls to it ahead of Build's imported members. Every prop made here therefore
 * gets a sprite, a 0.5 circle collider (a trigger unless told otherwise), a kinematic body,
 * particles, an Animator, and an AudioSource whose clip comes from Sound with the prop's name.
 * King and Square add the chess components on top of that, and Square wires each trigger to the
 * board and to a Target-tagged pawn worth 1000.
 */
using UnityEngine;
using Xunit;
using static Build;
using static Session;

// Wizard chess, the sorting hat and doors, the dragon egg, Quirrell and the mirror.
public class PropsWorld3Tests {
    /// <summary>
    /// Parent of bird 0's transform; props created with no parent are placed under it.
    /// </summary>
    static Transform Level => GM.GetBirdTransform(0).parent;

    /// <summary>
    /// parent falls back to Level. tag and trigger pass straight through, and trigger false gives a
    /// solid collider, as the cage door and the key use.
    /// </summary>
    static GameObject Thing(string name, float x, float y, Transform parent = null, string tag = null, bool trigger = true) {
        GameObject go = Obj(name, parent ?? Level, x, y, tag);
        Sprite(go);
        Circle(go, 0.5f, trigger);
        Body(go, RigidbodyType2D.Kinematic);
        Particles(go.transform);
        Add<AudioSource>(go, a => a.clip = Sound(name));
        Add<Animator>(go);
        return go;
    }

    /// <summary>
    /// originalRei and fakeRei are children of the king; after a king loses, its original is
    /// expected destroyed and its fake shown.
    /// </summary>
    static ChessPiece King(string name, float x) {
        GameObject king = Thing(name, x, 0);
        return Add<ChessPiece>(king, k => {
            k.originalRei = Obj("Original", king.transform);
            k.fakeRei = Obj("Broken", king.transform);
        });
    }

    /// <summary>
    /// Each square sits at y 3 with a Pawn child tagged Target and scoring 1000, matching the 1000
    /// structure score the chess test expects. The escudo child is the shield the board shows or
    /// hides.
    /// </summary>
    static ChessTrigger Square(int id, Chessboard board, float x) {
        GameObject go = Thing("ChessTrigger" + id, x, 3);
        Add<TargetDamage>(Thing("Pawn" + id, x, 3, go.transform, "Target"), t => t.scoreValue = 1000);
        Add<ChessTriggerAnimatorControll>(go);
        return Add<ChessTrigger>(go, t => {
            t.triggerID = id;
            t.tabuleiro = board;
            t.escudo = Obj("Shield", go.transform);
        });
    }

    [Fact]
    public void AHitKingMovesTheOthersAreShieldedAndTheLoserBreaks() {
        Play(3, 1);
        ChessPiece white = null, black = null;
        ChessTrigger first = null, second = null;
        Prop(() => {
            GameObject go = Obj("Chessboard", Level);
            var board = Add<Chessboard>(go, b => {
                // Four houses at x 0, 2, 4 and 6; white starts at x 0 and black at x 6.
                b.casas = new Transform[4];
                for (int i = 0; i < 4; i++)
                    b.casas[i] = Obj("House" + i, go.transform, 2 * i, 0).transform;
                b.reis = new[] { white = King("White", 0), black = King("Black", 6) };
            });
            first = Square(1, board, 0);
            second = Square(2, board, 4);
        });
        // After 1.1 seconds the first square's startAnim is on. Bird 0 entering it must shield the
        // other square, unshield and hide this one, score its pawn's 1000 and start the timer.
        Do("wait 1.1");
        Assert.True(first.GetComponent<Animator>().GetBool("startAnim"));
        Enter(first.gameObject, BirdObject(0));
        Assert.True(second.escudo.activeSelf);
        Assert.False(first.escudo.activeSelf || first.GetComponent<SpriteRenderer>().enabled);
        Assert.Equal(1000, GM.GetStructureCurrentScore());
        Assert.True(GM.timerDaJogada.simulated);
        // Bird 0 is dead after 1.05 seconds, with white on house 1 and black on house 3. Two
        // seconds later black has moved to house 2, and white, whose house 1 lies at x 2, is past
        // x 1.5.
        Do("wait 1.05");
        Assert.True(Dead(0));
        Assert.Equal(1, white.CurrentBoardhouseId);
        Assert.Equal(3, black.CurrentBoardhouseId);
        Do("wait 2");
        Assert.Equal(2, black.CurrentBoardhouseId);
        Assert.True(white.transform.position.x > 1.5f);
        // Two seconds on, the second square's shield is down, the first square is inactive and the
        // timer has stopped.
        Do("wait 2");
        Assert.False(second.escudo.activeSelf || first.gameObject.activeSelf || GM.timerDaJogada.simulated);

        // Bird 1 takes the second square and white attacks. DestroyLooser, called by name on
        // white, must destroy black's original within 0.05 seconds and show its fake, while
        // white's original survives.
        Enter(second.gameObject, BirdObject(1));
        Do("wait 1.05");
        Assert.True(white.GetComponent<Animator>().GetBool("atack"));
        white.gameObject.SendMessage("DestroyLooser");
        Do("wait 0.05");
        Assert.True(black.originalRei == null);
        Assert.True(black.fakeRei.activeSelf && white.originalRei != null);
        NoErrors();
    }

    [Fact]
    public void TheSortingHatSwallowsTheBirdAndDoorsOpen() {
        Play();
        ChapeuAlvoM3L2 hat = null;
        GameObject anim = null, door = null, prison = null, key = null, door8 = null, mask = null;
        Prop(() => {
            anim = Thing("HatAnimation", 0, 0);
            GameObject target = Thing("Hat", 0, 0);
            hat = Add<ChapeuAlvoM3L2>(target, h => {
                h.birdFake = Thing("FakeBird", 0, 0);
                h.particles = Obj("Sparkles", target.transform);
                h.animatorChapeu = anim.GetComponent<Animator>();
                h.parent = Obj("Thrown", Level).transform;
            });
            Add<ChapeuM3L2>(anim, c => c.chapeuAlvoScript = hat);
            prison = Obj("Cage", Level);
            // The cage hangs on two hinges with limits; opening the door is expected to clear
            // useLimits on both.
            Add<HingeJoint2D>(prison, h => h.useLimits = true);
            Add<HingeJoint2D>(prison, h => h.useLimits = true);
            door = Thing("CageDoor", 4, 0, null, null, false);
            Add<PortaDaJaulaM3L2>(door, p => {
                p.prisao = prison;
                p.porta = Obj("Bars", door.transform);
                p.particles = Obj("Dust", door.transform);
            });
            // The key is a solid Trigger-tagged body 1.5 units above the door; once it is switched
            // to dynamic it can drop onto the door.
            key = Thing("Key", 4, 1.5f, null, "Trigger", false);
            door8 = Thing("Door", 8, 0);
            Add<DoorM3L8>(door8);
            mask = Thing("MaskEnd", 10, 0);
            Add<ExcludesMask>(mask);
        });
        Do("wait 0.1");
        // Bird 0 entering the hat starts the timer, sets action on the hat animation, shows the
        // fake bird with sprite Bird0 and hides the sparkles. 2.05 seconds later the fake is
        // reparented under Thrown and bird 0 is dead.
        Enter(hat.gameObject, BirdObject(0));
        Assert.True(GM.timerDaJogada.simulated && anim.GetComponent<Animator>().GetBool("action"));
        Assert.True(hat.birdFake.activeSelf && !hat.particles.activeSelf);
        Assert.Equal("Bird0", hat.birdFake.GetComponent<SpriteRenderer>().sprite.name);
        Do("wait 2.05");
        Assert.Equal(hat.parent, hat.birdFake.transform.parent);
        Assert.True(Dead(0));
        // The three messages are sent by name in this order. The fake bird's body is then set to
        // dynamic by hand, since Thing made it kinematic. Within 0.05 seconds it must move upward
        // faster than 10, with both audio sources playing.
        anim.SendMessage("ActiveBody");
        anim.SendMessage("Impulse");
        anim.SendMessage("PlayVoice");
        hat.birdFake.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
        Do("wait 0.05");
        Assert.True(hat.birdFake.GetComponent<Rigidbody2D>().velocity.y > 10);
        Assert.True(hat.birdFake.GetComponent<AudioSource>().isPlaying && anim.GetComponent<AudioSource>().isPlaying);

        key.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
        // Once the key reaches the door, the door's collider must turn into a trigger within a
        // second. The dust shows, the bars hide, the key stops simulating and the cage's hinge
        // limits are cleared. The timer then runs until some moment between 2.9 and 3.1 seconds.
        WaitUntil(() => door.GetComponent<Collider2D>().isTrigger, 1f);
        Assert.True(door.GetComponent<PortaDaJaulaM3L2>().particles.activeSelf);
        Assert.False(door.GetComponent<PortaDaJaulaM3L2>().porta.activeSelf || key.GetComponent<Rigidbody2D>().simulated);
        Assert.DoesNotContain(prison.GetComponents<HingeJoint2D>(), h => h.useLimits);
        Do("wait 2.9");
        Assert.True(GM.timerDaJogada.simulated);
        Do("wait 0.2");
        Assert.False(GM.timerDaJogada.simulated);

        // The key entering door8 sets open, and the door's audio plays by 0.25 seconds.
        Enter(door8, key);
        Assert.True(door8.GetComponent<Animator>().GetBool("open"));
        Do("wait 0.25");
        Assert.True(door8.GetComponent<AudioSource>().isPlaying);
        // maskInteraction is set by hand first, so that the reset to None after bird 1 enters the
        // ExcludesMask prop can be observed.
        SpriteRenderer sprite = BirdObject(1).GetComponent<SpriteRenderer>();
        sprite.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
        Enter(mask, BirdObject(1));
        Assert.Equal(SpriteMaskInteraction.None, sprite.maskInteraction);
        NoErrors();
    }

    [Fact]
    public void TheDragonHatchesRisesStrikesAndLeaves() {
        Play();
        GameObject egg = null, dragon = null, ingredient = null;
        Prop(() => {
            dragon = Obj("Dragon", Level);
            Particles(dragon.transform, "Blast");
            Circle(Obj("Fire", dragon.transform), 2f, true);
            // Dragao gets posY 6, speeds 4 and 8, a target at (8, 4) and a final position at (30,
            // 20); its Fire child has a trigger circle of radius 2.
            Add<Dragao>(dragon, d => {
                d.posY = 6;
                d.speedUp = 4;
                d.speedTarget = 8;
                d.target = Obj("Aim", Level, 8, 4).transform;
                d.finalPos = Obj("Away", Level, 30, 20).transform;
            });
            egg = Thing("Egg", 0, 0);
            Add<OvoDeDragao>(egg, o => {
                o.dragao = dragon;
                o.bubblesCaldeirao = Particles(egg.transform, "Bubbles");
            });
            // The ingredient is a Trigger-tagged child of a Cauldron prop and has its own
            // ParticleSystem. GetComponentInParent searches the object itself first, so the audio
            // check finds the ingredient's own AudioSource.
            ingredient = Thing("Ingredient", 0, 1, Thing("Cauldron", 0, 0).transform, "Trigger");
            Add<ParticleSystem>(ingredient);
        });
        Do("wait 0.1");
        Assert.False(dragon.activeSelf);
        // The ingredient entering the egg must hatch it: 0.55 seconds later the egg is destroyed
        // and the dragon, inactive until then, is active with its fire collider still off.
        Enter(egg, ingredient);
        Assert.True(ingredient.GetComponent<ParticleSystem>().isPlaying);
        Assert.True(ingredient.GetComponentInParent<AudioSource>().isPlaying);
        Do("wait 0.55");
        Assert.True(egg == null && dragon.activeSelf);
        Collider2D fire = dragon.GetComponentInChildren<Collider2D>();
        Assert.False(fire.enabled);
        // The dragon is above y 3 after a second. By 2.6 seconds its fire is on and the blast
        // particles are playing, and by 3.6 seconds it is past x 12. The particles are stopped by
        // hand at the end and checked to have stopped.
        Do("wait 1");
        Assert.True(dragon.transform.position.y > 3);
        Do("wait 1.6");
        Assert.True(fire.enabled && dragon.GetComponentInChildren<ParticleSystem>().isPlaying);
        Do("wait 1");
        Assert.True(dragon.transform.position.x > 12);
        Do("wait 4");
        dragon.GetComponentInChildren<ParticleSystem>().Stop();
        Do("wait 0.1");
        Assert.False(dragon.GetComponentInChildren<ParticleSystem>().isPlaying);
        NoErrors();
    }

    [Fact]
    public void QuirrellHidesInTheMirrorAndVoldemortFallsToThreeBirds() {
        Play(3, 10, "BlockLevel1", "BlockLevel2", "BlockLevel3");
        Quirrell quirrell = null;
        OjesedMirror mirror = null;
        VoldemortDamage voldemort = null;
        GameObject body = null;
        Prop(() => {
            GameObject go = Thing("Quirrell", 0, 0);
            body = Thing("QuirrellBody", 0, 0, go.transform);
            Add<QuirrellCollider>(body);
            GameObject face = Obj("Front", go.transform);
            GameObject stone = Thing("Stone", 8, 0);
            Add<PedraFilosofal>(stone, p => p.explodeParticle = stone.GetComponentInChildren<ParticleSystem>());
            mirror = Add<OjesedMirror>(Thing("Mirror", 8, 0), m => {
                // The mirror starts turned 30 degrees about y; after closing it is expected back
                // at 30 to two decimals.
                m.transform.rotation = Quaternion.Euler(0, 30, 0);
                m.backSide = Obj("Back", m.transform);
                m.pedraFilosofal = stone;
            });
            voldemort = Add<VoldemortDamage>(Thing("Voldemort", 0, 1, go.transform, null, false), v => {
                v.slider = Obj("LifeBar", Level);
                v.sliderHandler = Obj("Life", v.slider.transform).transform;
                // The starting x scale of 3 is the life the loop below counts down.
                v.sliderHandler.localScale = new Vector3(3, 1, 1);
            });
            quirrell = Add<Quirrell>(go, q => {
                q.quirrellSide = Obj("Side", go.transform);
                q.quirrellFront = face;
                q.turbanQuirrellFront = Obj("Turban", face.transform);
                q.leftLimit = Obj("Left", Level, -4, 0).transform;
                q.rightLimit = Obj("Right", Level, 4, 0).transform;
                q.mirrorPos = mirror.transform;
                q.voldemortDamage = voldemort;
                q.mirror = mirror;
                q.audioSourceEffect = go.GetComponent<AudioSource>();
            });
            // Voldemort and the mirror both reference the same Quirrell, set once he exists.
            voldemort.quirrell = mirror.quirrell = quirrell;
        });
        // Quirrell is still at x 0 after 1.9 seconds and left of x -1 in side view after 2.9. By
        // 3.9 seconds he has turned (negative x scale) without passing x -4.3, near the left limit
        // at -4.
        Do("wait 1.9");
        Assert.Equal(0f, quirrell.transform.position.x);
        Do("wait 1");
        Assert.True(quirrell.transform.position.x < -1 && quirrell.quirrellSide.activeSelf);
        Do("wait 1");
        Assert.True(quirrell.transform.position.x > -4.3f && quirrell.transform.localScale.x < 0);

        // TwoFaces hides the turban and shows the life bar. The mirror must then start rotating
        // within two seconds with the front face shown, and be closed 1.3 seconds later with its
        // back side active.
        quirrell.gameObject.SendMessage("TwoFaces");
        Assert.False(quirrell.turbanQuirrellFront.activeSelf);
        Assert.True(voldemort.slider.activeSelf);
        WaitUntil(() => mirror.Rotate, 2f);
        Assert.True(quirrell.quirrellFront.activeSelf);
        Do("wait 1.3");
        Assert.True(mirror.MirrorClosed && mirror.backSide.activeSelf);
        Assert.Equal(30f, mirror.transform.rotation.eulerAngles.y, 2);
        // Bird 3 entering the mirror opens it within 1.8 seconds, with Quirrell walking without
        // his turban below x 7.9; SpriteLeft then flips his x scale to positive.
        Enter(mirror.gameObject, BirdObject(3));
        Do("wait 1.8");
        Assert.False(mirror.MirrorClosed);
        Assert.True(quirrell.transform.position.x < 7.9f && quirrell.WalkWithoutTurban);
        quirrell.gameObject.SendMessage("SpriteLeft");
        Assert.True(quirrell.transform.localScale.x > 0);

        Enter(body, BirdObject(3));
        // For birds 0, 1 and 2, each pair of collisions must lower the handle by exactly one: i =
        // 0 takes it from 3 to 2, i = 1 to 1 and i = 2 to 0. Each bird is dead 1.05 seconds later.
        for (int i = 0; i < 3; i++) {
            Collide(voldemort.gameObject, BirdObject(i));
            Collide(voldemort.gameObject, BirdObject(i));
            Assert.Equal(2f - i, voldemort.sliderHandler.localScale.x, 3);
            Do("wait 1.05");
            Assert.True(Dead(i));
        }
        // Even with bird 3 dead as well, the game must still be PLAYING, with Quirrell killed, the
        // timer on and the life bar hidden.
        Assert.True(Dead(3));
        Assert.True(quirrell.GetComponent<Animator>().GetBool("killed") && GM.timerDaJogada.simulated);
        Assert.Equal(GameState.PLAYING, GM.gameState);
        Assert.False(voldemort.slider.activeSelf);
        // PedraFilosofal, called by name, must destroy Quirrell, show the stone and disable the
        // mirror's collider. Bird 0 entering the stone sets its clip to FinalStoneHold, and the
        // stone and timer last until between 1.9 and 2.1 seconds.
        quirrell.gameObject.SendMessage("PedraFilosofal");
        Do("wait 0.05");
        Assert.True(quirrell == null && mirror.pedraFilosofal.activeSelf);
        Assert.False(mirror.GetComponent<Collider2D>().enabled);
        Enter(mirror.pedraFilosofal, BirdObject(0));
        Assert.EndsWith("FinalStoneHold", mirror.pedraFilosofal.GetComponent<AudioSource>().clip.name);
        Do("wait 1.9");
        Assert.True(GM.timerDaJogada.simulated && mirror.pedraFilosofal != null);
        Do("wait 0.2");
        Assert.False(GM.timerDaJogada.simulated || mirror.pedraFilosofal != null);
        NoErrors();
    }
}
