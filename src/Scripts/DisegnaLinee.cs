/*
 * Draws outline shapes in world space by cloning the miaLinea LineRenderer template: a single
 * closed rectangle, or a grid of horizontal and vertical lines starting from a top-left corner and
 * growing right and down. The last rectangle and the arrays of grid lines are kept in fields so
 * EliminaRettangolo and EliminaGriglia can destroy them later.
 */
using UnityEngine;

public class DisegnaLinee : MonoBehaviour
{
    [SerializeField] LineRenderer miaLinea; //la linea sottile verde

    LineRenderer[] Righe;
    LineRenderer[] Colonne;
    LineRenderer Rettangolo;

    /// <summary>
    /// (CoordX, CoordY) is the top-left corner and the size extends right and down; for 1, 2, 3, 1
    /// the corners are A(1,2), B(4,2), C(4,1), D(1,1), and a fifth point back at A closes the
    /// outline.
    /// </summary>
    public void DisegnaRettangolo(float CoordX, float CoordY, float DimensioneX, float DimensioneY, Color Colore)
    {
        Rettangolo = new LineRenderer();

        Vector3 CoordA = new Vector3(); //in alto a sinistra, iniziamo qui
        Vector3 CoordB = new Vector3(); //a capo in alto a destra
        Vector3 CoordC = new Vector3(); //in basso a destra
        Vector3 CoordD = new Vector3(); //a capo in basso a sinistra

        CoordA.x = CoordX;
        CoordA.y = CoordY;
        CoordA.z = -0.2f; //non voglio che le figure geometriche vadano dietro la griglia

        CoordB = CoordA;
        CoordB.x = CoordX + DimensioneX;

        CoordC = CoordB;
        CoordC.y = CoordY - DimensioneY;

        CoordD = CoordC;
        CoordD.x = CoordX;


        // Only the last rectangle is kept in the field, so EliminaRettangolo removes just the most
        // recent one.
        Rettangolo = Instantiate<LineRenderer>(miaLinea);
        Rettangolo.startWidth = 0.08f;
        Rettangolo.startColor = Colore;
        Rettangolo.endColor = Colore;
        Rettangolo.positionCount = 5;
        Rettangolo.SetPosition(0, CoordA);
        Rettangolo.SetPosition(1, CoordB);
        Rettangolo.SetPosition(2, CoordC);
        Rettangolo.SetPosition(3, CoordD);
        Rettangolo.SetPosition(4, CoordA);

    }


    public void EliminaRettangolo()
    {
        if(Rettangolo != null)
        {
            Destroy(Rettangolo.gameObject);
        }
    }

    public void EliminaGriglia()
    {
        if(Righe != null && Righe.Length >0)
        {
            for(int i=Righe.Length-1; i>=0; i--)
            {
                Destroy(Righe[i].gameObject);
            }
        }

        if(Colonne != null && Colonne.Length > 0)
        {
            for(int i = Colonne.Length - 1; i >= 0; i--)
            {
                Destroy(Colonne[i].gameObject);
            }
        }
    }

    /// <summary>
    /// Cells are DimensioneX by DimensioneY; with origin (0,0), sizes 1, 3 columns and 2 rows it
    /// draws 3 horizontal lines at y 0, -1, -2 from x 0 to 3 and 4 vertical lines at x 0 to 3 from
    /// y 0 to -2.
    /// </summary>
    public void GeneraGriglia
        (float CoordX, float CoordY, float DimensioneX, float DimensioneY,
        int NumeroColonne, int NumeroRighe, Color Colore)
    {

        //Righe Orizzontali
        Righe = new LineRenderer[NumeroRighe + 1]; //array di tutti gli oggetti riga

        Vector3 Inizio = new Vector3(); //punto di inizio delle righe
        Vector3 Fine = new Vector3(); //punto di fine di ciascuna riga
        Inizio.x = CoordX;
        // Each row spans the full grid width, NumeroColonne cells across.
        Fine.x = CoordX + DimensioneX * NumeroColonne;
        Inizio.z = -0.2f;
        Fine.z = Inizio.z;

        for (int i=0; i<=NumeroRighe; i++)
        {
            Inizio.y = CoordY - DimensioneY * i;
            Fine.y = Inizio.y;

            LineRenderer laRiga = Instantiate<LineRenderer>(miaLinea);
            laRiga.startWidth = 0.05f;
            laRiga.startColor = Colore;
            laRiga.endColor = Colore;
            laRiga.positionCount = 2;
            laRiga.SetPosition(0, Inizio);
            laRiga.SetPosition(1, Fine);

            // Kept in the field so EliminaGriglia can destroy it; a new call replaces the arrays,
            // leaving lines from an earlier call untracked.
            Righe[i] = laRiga;
        }

        //linee verticali
        Colonne = new LineRenderer[NumeroColonne + 1]; //array di LR di tutte le colonne

        Inizio.y = CoordY;
        Fine.y = CoordY - DimensioneY*NumeroRighe;
        Inizio.z = -0.2f;
        Fine.z = Inizio.z;

        for (int i = 0; i <= NumeroColonne; i++)
        {
            Inizio.x = CoordX + DimensioneX * i;
            Fine.x = Inizio.x;


            LineRenderer laColonna = Instantiate<LineRenderer>(miaLinea);
            laColonna.startWidth = 0.05F;
            laColonna.startColor = Colore;
            laColonna.endColor = Colore;
            laColonna.positionCount = 2;
            laColonna.SetPosition(0, Inizio);
            laColonna.SetPosition(1, Fine);

            Colonne[i] = laColonna;
        }

    }
}
