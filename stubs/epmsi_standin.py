#!/usr/bin/env python3
"""Stand-in for ATIH's ePMSI platform (remplaçant local de la plateforme ePMSI de l'ATIH) pour ARAMIS MCO 2016.

Usage : python3 stubs/epmsi_standin.py <port> <dossier_depot> [<dossier_reception>]
Ecoute sur 127.0.0.1:<port>. Chaque requête porte une authentification HTTP Basic : l'identifiant et le mot de
passe sont ceux des variables d'environnement EPMSI_LOGIN et EPMSI_MOT_DE_PASSE (par défaut aramis / aramis) ;
sinon réponse 401.

GET  /info?finess=F&annee=A&mois=M
     -> « nom;signature » de la dernière paire d'archives F.A.M.<horodatage>.in.zip / .out.zip déposée dans
        dossier_depot (horodatage le plus grand) : nom = nom de l'archive sans « .in.zip », signature = SHA-1
        (hexadécimal, majuscules) des octets de in.zip suivis de ceux de out.zip. Corps vide si rien n'a été envoyé.
POST /depot/<nom>?env=<vide|DEVEL|VALID>   (corps = octets du fichier)
     -> fichier enregistré dans dossier_reception[/env]/<nom> (dossier_reception par défaut : dossier_depot/reception).
"""
import base64, hashlib, os, sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, unquote, urlparse

PORT, DEPOT = int(sys.argv[1]), sys.argv[2]
RECEPTION = sys.argv[3] if len(sys.argv) > 3 else os.path.join(DEPOT, "reception")
LOGIN = os.environ.get("EPMSI_LOGIN", "aramis") + ":" + os.environ.get("EPMSI_MOT_DE_PASSE", "aramis")


def derniere_archive(finess, annee, mois):
    """(nom, signature) de la dernière paire complète déposée pour le FINESS et la période, ou None."""
    paires = []
    for fichier in os.listdir(DEPOT):
        champs = fichier.split(".")
        if len(champs) == 6 and champs[4:] == ["in", "zip"] and champs[0] == finess and champs[3].isdigit() \
                and champs[1] == annee and champs[2].isdigit() and int(champs[2]) == int(mois):
            nom = fichier[:-len(".in.zip")]
            if os.path.isfile(os.path.join(DEPOT, nom + ".out.zip")):
                paires.append((int(champs[3]), nom))
    if not paires:
        return None
    nom = max(paires)[1]
    sha = hashlib.sha1()
    for suffixe in (".in.zip", ".out.zip"):
        with open(os.path.join(DEPOT, nom + suffixe), "rb") as f:
            sha.update(f.read())
    return nom, sha.hexdigest().upper()


class Plateforme(BaseHTTPRequestHandler):
    def log_message(self, *args):
        pass

    def repondre(self, code, texte=""):
        corps = texte.encode("utf-8")
        self.send_response(code)
        if code == 401:
            self.send_header("WWW-Authenticate", 'Basic realm="ePMSI"')
        self.send_header("Content-Type", "text/plain; charset=utf-8")
        self.send_header("Content-Length", str(len(corps)))
        self.end_headers()
        self.wfile.write(corps)

    def autorise(self):
        attendu = "Basic " + base64.b64encode(LOGIN.encode("utf-8")).decode("ascii")
        if self.headers.get("Authorization") == attendu:
            return True
        self.repondre(401, "Identifiant ou mot de passe incorrect")
        return False

    def do_GET(self):
        url = urlparse(self.path)
        if not self.autorise():
            return
        q = {k: v[0] for k, v in parse_qs(url.query).items()}
        if url.path != "/info" or not all(q.get(k, "").isdigit() for k in ("finess", "annee", "mois")):
            return self.repondre(400, "GET /info?finess=..&annee=..&mois=..")
        archive = derniere_archive(q["finess"], q["annee"], q["mois"])
        self.repondre(200, ";".join(archive) if archive else "")

    def do_POST(self):
        url = urlparse(self.path)
        if not self.autorise():
            return
        env = parse_qs(url.query).get("env", [""])[0]
        nom = os.path.basename(unquote(url.path[len("/depot/"):]))
        if not url.path.startswith("/depot/") or not nom or env not in ("", "DEVEL", "VALID"):
            return self.repondre(400, "POST /depot/<nom>?env=<vide|DEVEL|VALID>")
        dossier = os.path.join(RECEPTION, env)
        os.makedirs(dossier, exist_ok=True)
        with open(os.path.join(dossier, nom), "wb") as f:
            f.write(self.rfile.read(int(self.headers.get("Content-Length", 0))))
        self.repondre(200, "OK")

    do_PUT = do_POST


serveur = ThreadingHTTPServer(("127.0.0.1", PORT), Plateforme)
print("Plateforme ePMSI de remplacement : http://127.0.0.1:%d/ (dépôt %s, réception %s)" % (PORT, DEPOT, RECEPTION), flush=True)
serveur.serve_forever()
