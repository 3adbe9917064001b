/*
 * Writes a project's name, environment index and robot list to an XML file and reads that file
 * back into RobotData objects. saveProject builds a document with a doctype and one Project
 * element that holds one Robot child per entry. loadProject parses that layout, stores the name
 * and environment in the fields the getters return, and returns the robots. saveProject never
 * touches those fields.
 */
using UnityEngine;
using System.IO;
using System.Xml;
using System.Collections.Generic;

using Selnovia;

//wraps Class for the XML and RobotData
public class SimXML {

    //data in a project
    private string _projectName;
    private int _environment;

    /// <summary>
    /// Name and environment stay empty and 0 until loadProject or a setter replaces them.
    /// </summary>
    public SimXML() {
        _projectName = "";
        _environment = 0;
    }



    //save the project
    //creates the document type and project node
    //and then adds child nodes with RobotData
    public void saveProject(string projectName, string fileName, List<RobotData> robotsIn, int environment) {

        XmlDocument doc = new XmlDocument();

        // Only the doctype's name is set; the three nulls give no public id, system id or internal
        // subset.
        XmlDocumentType ident = doc.CreateDocumentType("SimConfiguration_XML", null,null,null);
        doc.AppendChild(ident);

        //<Project Name="test" Environment="0">
        XmlElement projectElement = doc.CreateElement("Project");
        
        XmlAttribute projectID = doc.CreateAttribute("Name");
        projectID.Value = projectName;
        
        XmlAttribute envChoice = doc.CreateAttribute("Environment");
        envChoice.Value = environment.ToString();
        
        projectElement.SetAttributeNode(projectID);
        projectElement.SetAttributeNode(envChoice);

        //Robot Name="Roomba0" Type="0" Code="Corner" X="0" Y="2" Z="5" RotX="0" RotY="0" RotZ="0" RotW="0"
        for (int i = 0; i < robotsIn.Count; i++) {
            XmlElement robot = doc.CreateElement("Robot");
            XmlAttribute name = doc.CreateAttribute("Name");
            name.Value = robotsIn[i].Name;
            robot.SetAttributeNode(name);

            XmlAttribute type = doc.CreateAttribute("Type");
            // Type is stored as the enum's integer value, which loadProject casts back, so
            // reordering RobotType members changes what saved files mean.
            type.Value = ((int) robotsIn[i].Type).ToString();
            robot.SetAttributeNode(type);

            XmlAttribute code = doc.CreateAttribute("Code");
            code.Value = robotsIn[i].Code;
            robot.SetAttributeNode(code);

            XmlAttribute x = doc.CreateAttribute("X");
            x.Value = robotsIn[i].x.ToString();
            robot.SetAttributeNode(x);

            XmlAttribute y = doc.CreateAttribute("Y");
            y.Value = robotsIn[i].y.ToString();
            robot.SetAttributeNode(y);

            XmlAttribute z = doc.CreateAttribute("Z");
            z.Value = robotsIn[i].z.ToString();
            robot.SetAttributeNode(z);

            XmlAttribute rotX = doc.CreateAttribute("RotX");
            // The rotation is saved as its four raw quaternion components, not as Euler angles,
            // and loadProject rebuilds it in the same x, y, z, w order.
            rotX.Value = robotsIn[i].rotation.x.ToString();
            robot.SetAttributeNode(rotX);

            XmlAttribute rotY = doc.CreateAttribute("RotY");
            rotY.Value = robotsIn[i].rotation.y.ToString();
            robot.SetAttributeNode(rotY);

            XmlAttribute rotZ = doc.CreateAttribute("RotZ");
            rotZ.Value = robotsIn[i].rotation.z.ToString();
            robot.SetAttributeNode(rotZ);

            XmlAttribute rotW = doc.CreateAttribute("RotW");
            rotW.Value = robotsIn[i].rotation.w.ToString();
            robot.SetAttributeNode(rotW);

            // Colour is a whole number that loadProject reads with int.Parse, so every Robot
            // element carries it.
            XmlAttribute colour = doc.CreateAttribute("Colour");
            colour.Value = robotsIn[i].colour.ToString();
            robot.SetAttributeNode(colour);

            projectElement.AppendChild(robot);
        }

        // The Project element is appended after the doctype and after all its children are built,
        // which makes it the document element that loadProject reads.
        doc.AppendChild(projectElement);

        // File.Create overwrites any existing file at fileName, and doc.Save writes the whole
        // document to that stream.
        FileStream fs = System.IO.File.Create(fileName);
        doc.Save(fs);
        fs.Close();

    }

    //load a project written by saveProject: sets the project name and environment
    //and returns one RobotData per Robot node
    public List<RobotData> loadProject(string fileName) {
        List<RobotData> robots = new List<RobotData>();
        XmlDocument doc = new XmlDocument();
        // XmlDocument.Load throws if the file is missing or is not well-formed XML.
        doc.Load(fileName);

        XmlElement projectElement = doc.DocumentElement;
        _projectName = projectElement.GetAttribute("Name");
        // A missing or non-numeric Environment attribute makes int.Parse throw, so the load fails
        // before any robot is read, with the project name already overwritten.
        _environment = int.Parse(projectElement.GetAttribute("Environment"));

        // GetElementsByTagName matches Robot elements at any depth under Project, in document
        // order.
        foreach (XmlElement robot in projectElement.GetElementsByTagName("Robot")) {
            RobotData data = new RobotData();
            data.Name = robot.GetAttribute("Name");
            data.Type = (RobotType) int.Parse(robot.GetAttribute("Type"));
            data.Code = robot.GetAttribute("Code");
            // Parsed with the current culture, as saveProject wrote them.
            data.x = float.Parse(robot.GetAttribute("X"));
            data.y = float.Parse(robot.GetAttribute("Y"));
            data.z = float.Parse(robot.GetAttribute("Z"));
            data.rotation = new Quaternion(float.Parse(robot.GetAttribute("RotX")), float.Parse(robot.GetAttribute("RotY")),
                                           float.Parse(robot.GetAttribute("RotZ")), float.Parse(robot.GetAttribute("RotW")));
            data.colour = int.Parse(robot.GetAttribute("Colour"));
            robots.Add(data);
        }
        return robots;
    }

    public string getProjectName() {
        return _projectName;
    }

    public void setProjectName(string projName) {
        _projectName = projName;
    }

    public int getEnvironment() {
        return _environment;
    }

    public void setEnvironment(int env) {
        _environment = env;
    }
}
