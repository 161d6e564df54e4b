using System.Linq;
using UnityEngine;
using Xunit;
using static Build;
using static Session;

// Jobs 16-20: cages, the deluminator, and the machines of world 2's levels 8, 9 and 10.
public class PropsWorld2Tests {
    static Transform Level => GM.GetBirdTransform(0).parent;

    static GameObject Thing(string name, float x, float y, string tag = null, RigidbodyType2D type = RigidbodyType2D.Kinematic, Transform parent = null) {
        GameObject go = Obj(name, parent ?? Level, x, y, tag);
        Sprite(go);
        Box(go, 1, 1);
        Body(go, type);
        Particles(go.transform);
        Add<AudioSource>(go, a => a.clip = Sound(name));
        return go;
    }

    static GameObject Cage(string name, float x) {
        GameObject cage = Thing(name, x, 0);
        Add<Gaiola>(cage, g => g.sprites = Obj("Sprites", cage.transform));
        return cage;
    }

    static GameObject Pixie(string name, float x, bool follow) {
        GameObject pixie = Thing(name, x, 0, "Diabrete", RigidbodyType2D.Dynamic);
        pixie.GetComponent<Rigidbody2D>().gravityScale = 0;
        Add<Animator>(pixie);
        Add<Diabrete>(pixie, d => d.wingsColor = Sprite(Obj("Wings", pixie.transform)));
        Add<DiabreteDie>(pixie);
        if (follow)
            Add<DiabreteFollowBird>(pixie);
        return pixie;
    }

    [Fact]
    public void CagesBreakAndFreePixiesAndOwls() {
        Play();
        GameObject pixieCage = null, owlCage = null, pixie = null, chaser = null, owl = null;
        Prop(() => {
            pixieCage = Cage("PixieCage", 0);
            pixie = Pixie("Pixie", 0, false);
            chaser = Pixie("Chaser", 0.2f, true);
            Add<GaiolaDiabreteControll>(pixieCage, c => c.diabretes = new[] { pixie, chaser });
            owlCage = Cage("OwlCage", 5);
            owl = Obj("Owl", owlCage.transform);
            Add<Animator>(Obj("Eyes", owl.transform));
            var idle = Add<OwlIdle>(owl, o => o.owlNumber = "01");
            Add<GaiolaOwlControll>(owlCage, c => c.owlsIdle = new[] { idle });
        });
        Do("wait 0.1");
        Collide(pixieCage, BirdObject(1));
        Assert.Equal(2000, GM.GetCurrentScore());
        Assert.False(pixieCage.GetComponent<Gaiola>().sprites.activeSelf);
        Assert.EndsWith("GaiolaExplode", pixieCage.GetComponent<AudioSource>().clip.name);
        Assert.True(pixie.GetComponent<Diabrete>().IsFree && pixie.GetComponent<Collider2D>().isTrigger);
        Assert.EndsWith("DiabreteRisada", pixie.GetComponent<AudioSource>().clip.name);
        Vector3 start = pixie.transform.position;
        Do("wait 0.5");
        Assert.NotEqual(start, pixie.transform.position);

        Shoot(-21.5f, -4.6f);
        Diabrete chasing = chaser.GetComponent<Diabrete>();
        WaitUntil(() => chasing.IsFollow, 3f);
        Assert.False(pixie.GetComponent<Diabrete>().IsFollow);
        WaitUntil(() => !chasing.IsFollow, 3f);
        Assert.True(Vector3.Distance(chaser.transform.position, BirdObject(0).transform.position) < 1.5f);
        Enter(pixie, BirdObject(1));
        Do("wait 0.7");
        Assert.True(Dead(1));

        var potion = (GameObject)Object.Instantiate(Resources.Load("Inventory\\Itens\\Potion1", typeof(GameObject)));
        Engine.Call(potion.GetComponent<Potion1>(), "OnTriggerEnter2D", pixie.GetComponent<Collider2D>());
        Assert.Equal(4000, GM.GetCurrentScore());
        float y = pixie.transform.position.y;
        Do("wait 1");
        Assert.True(pixie.transform.position.y > y);
        Assert.NotEqual(0f, pixie.transform.rotation.eulerAngles.z);
        Do("wait 4.1");
        Assert.False(pixie.GetComponentInChildren<SpriteRenderer>().enabled);
        Assert.True(pixie.GetComponentInChildren<ParticleSystem>().isPlaying);
        Do("wait 4");
        Assert.True(pixie == null);

        Collide(owlCage, GameObject.Find("Plank"), 6f);
        Assert.False(owl.activeSelf);
        var flying = Object.FindObjectOfType<OwlFlying>();
        float x = flying.transform.position.x;
        Do("wait 1");
        Assert.True(flying.transform.position.x < x - 1);
        Do("wait 1");
        Assert.True(owlCage == null);
        NoErrors();
    }

    [Fact]
    public void TheDeluminatorTakesTheLightAndBringsItBack() {
        Play();
        Deluminator deluminator = null;
        Prop(() => {
            GameObject go = Thing("Deluminator", 0, 0);
            Add<Animator>(go);
            GameObject target = Obj("Lamp", Level, 10, 5);
            Particles(target.transform, "Glow");
            deluminator = Add<Deluminator>(go, d => {
                d.lumin = Obj("Lumin", Level).transform;
                d.lightTarget = target.transform;
                d.ponteira = Obj("Tip", go.transform, 0, 1).transform;
            });
        });
        Do("wait 0.1");
        Animator animator = deluminator.GetComponent<Animator>();
        Collide(deluminator.gameObject, BirdObject(1));
        Assert.True(animator.GetBool("open") && deluminator.GetComponent<AudioSource>().isPlaying);
        deluminator.gameObject.SendMessage("LuminGoEnvent");
        Assert.True(deluminator.lumin.gameObject.activeSelf);
        Assert.False(deluminator.GetComponent<Collider2D>().enabled);
        Do("wait 1");
        ParticleSystem glow = deluminator.lightTarget.GetComponentInChildren<ParticleSystem>();
        Assert.True(glow.isPlaying);
        Assert.False(deluminator.lumin.gameObject.activeSelf);
        Do("wait 5");
        Assert.False(glow.isPlaying);
        Do("wait 1");
        Assert.True(animator.GetBool("close"));
        deluminator.gameObject.SendMessage("LuminBackEnvent");
        Assert.False(deluminator.lumin.gameObject.activeSelf);
        Assert.Equal(deluminator.ponteira.position, deluminator.lumin.position);
        Do("wait 1.9");
        Assert.False(deluminator.GetComponent<Collider2D>().enabled);
        Do("wait 0.2");
        Assert.True(deluminator.GetComponent<Collider2D>().enabled);
        NoErrors();
    }

    [Fact]
    public void LevelEightsLampDropsAndItsRoadFalls() {
        Play();
        GameObject lamp = null, road = null, kill = null;
        Prop(() => {
            lamp = Thing("AnchoredLamp", 0, 2);
            Add<HingeJoint2D>(lamp, h => h.connectedBody = GameObject.Find("Catapult").GetComponent<Rigidbody2D>());
            Add<AncorLampeaoM2L8>(lamp);
            road = Thing("Road", 5, 0);
            Add<RoadStructsM2L8>(road);
            kill = Thing("Kill", 5, 2, "Kill");
        });
        Collide(lamp, BirdObject(1));
        Assert.True(lamp.GetComponent<HingeJoint2D>().enabled);
        Collide(lamp, GameObject.Find("Pillar1"), 1f);
        Assert.False(lamp.GetComponent<HingeJoint2D>().enabled);
        Assert.Null(lamp.GetComponent<HingeJoint2D>().connectedBody);
        Assert.False(lamp.GetComponent<Rigidbody2D>().isKinematic);

        Enter(road, kill);
        Assert.False(road.GetComponent<Rigidbody2D>().isKinematic);
        Do("wait 5");
        Assert.True(road == null);
        NoErrors();
    }
}
